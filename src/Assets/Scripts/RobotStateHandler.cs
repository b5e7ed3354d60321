using UnityEngine;


/// <summary>
/// Tracks pose, distance travelled, fuel, mass, gain and remaining time. It applies
/// differential-drive motion from the wheel speeds Vl and Vr.
/// </summary>
public class RobotStateHandler : MonoBehaviour
{
   public float  fX;
   public float  fY;
   public float  fZ;

   public float fdX;
   public float fdY;
   public float fdZ;
   public float fdD;
   public float fTotalD;

   public float fdA;
   public float fdB;
   public float fdG;

   public float fA;
   public float fB;
   public float fG;

   public float fE = 1.0f;

   public float Vl;
   public float Vr;
   public float Vc;
   public float Wc;

   // le coefficient de friction du sol
   public float fa    = 3.0f;
   public float fb    = 100.0f;

   public float fq;
   public float falpha= 0.0698f;

   public float fFuel = 10000.0f;

   public float fTotalGain =0.0f;
   public float fTotalWeight=0.0f;

   // vitesse instantannee de l'objet
   public float V0   = 1.0f;
   public float fVmax= 1.0f;

   public float fRemainingTime = 600.0f;

   //
   // FORCAGE DE LA PHYSIQUE
   //
   void UpdateQ()
   {
       // Fuel use per unit distance grows linearly with carried mass: with mass 3, 3 * 3 + 100 =
       // 109.
       fq = fa * fTotalWeight + fb;
   }


   //
   // FORCAGE DE LA PHYSIQUE
   //
   void UpdateVmax()
   {
       // Maximum speed decays with mass: with mass 3, 1 * exp(-0.0698 * 3) ≈ 0.81.
       fVmax = V0 * Mathf.Exp(-falpha * fTotalWeight);
   }

   // Start is called before the first frame update
   void Start()
   {
        // These assignments replace the field initialisers and any Inspector values, so fuel
        // starts at 20000, not 10000.
        fFuel = 20000.0f;
        fTotalGain =0.0f;
        fTotalWeight=0.0f;
        fVmax = 1.0f;
        fRemainingTime = 600.0f;  // secondes
        fa   = 3.0f;
        fb   = 100.0f;

        Vector3 v3CurRobotPosition    = transform.position;
        Vector3 v3CurRobotOrientation = transform.eulerAngles;

        fX  = v3CurRobotPosition.x;
        fY  = v3CurRobotPosition.y;
        fZ  = v3CurRobotPosition.z;

        fA = v3CurRobotOrientation.x;
        fB = v3CurRobotOrientation.y;
        fG = v3CurRobotOrientation.z;

   }

   // Update is called once per frame
   void Update()
   {
        Vector3 v3CurRobotPosition    = transform.position;
        Vector3 v3CurRobotOrientation = transform.eulerAngles;

        // Deltas must be taken before the stored pose is overwritten below, so that fdD is the
        // distance moved since the previous Update.
        fdX = v3CurRobotPosition.x - fX;
        fdY = v3CurRobotPosition.y - fY;
        fdZ = v3CurRobotPosition.z - fZ;
        fdD = Mathf.Sqrt(fdX*fdX + fdY*fdY + fdZ*fdZ);
        fTotalD = fTotalD + fdD;

        fdA = v3CurRobotOrientation.x - fA;
        fdB = v3CurRobotOrientation.y - fB;
        fdG = v3CurRobotOrientation.z - fG;

        fX  = v3CurRobotPosition.x;
        fY  = v3CurRobotPosition.y;
        fZ  = v3CurRobotPosition.z;

        fA = v3CurRobotOrientation.x;
        fB = v3CurRobotOrientation.y;
        fG = v3CurRobotOrientation.z;

        // on update le compteur de temps restant

        if( fRemainingTime > 0.0f )
       {
             // The value can dip below zero for one frame. The else branch then clamps it to
             // exactly 0, which the equality test further down relies on.
             fRemainingTime = fRemainingTime - Time.deltaTime;
       }
        else
       {
        fRemainingTime =0.0f;
       }


       // on update la force Q en fonction de masse du robot
       UpdateQ();

       // Example: with fq at 109 and a step of 0.02, 2.18 fuel units are used.
       float fConsumedFuel = fq * fdD;

       //
       // ON DECREMENTE LE CARBURANT DISPO
       //
       if( fFuel > 0.0f )
       {
           fFuel = fFuel - fConsumedFuel;
       }

       //
       // IL N'EST JAMAIS NEGATIF
       //    RQ : A ZERO -> LE ROBOT S'ARRETE
       //
       if( fFuel <= 0.0f ) 
       {
         // Clamping to exactly 0 lets the test below and ScriptingEngine detect an empty tank.
         fFuel = 0.0f;
       }

       //
       // ON RECALCULE LA VITESSE MAX
       // EN FONCTION DE LA MASSE
       //
       UpdateVmax();


       //
       // Si le robot n'a plus de temps ou de carburant il s'arrete
       //
        if( fRemainingTime == 0.0f ||
            fFuel          == 0.0f )
        {
            // GameController scales its per-frame steps by fVmax, so this also halts scripted
            // movement.
            fVmax = 0.0f;
            Vl    = 0.0f;
            Vr    = 0.0f;
        }

       //
       // ON MET A JOUR LA POSITION DU ROBOT / A SON ORIENTAION
       //

       //
       // VITESSE LONGITUDINALE DU CENTRE DES ROUES
       //
       Vc  = 0.5f * ( Vl + Vr );

       //
       // VITESSE DE ROTATION SELON OZ
       //
       Wc = ( Vr - Vl) / fE;


       // ON CALCULE LA ROTATION EN DEGRES POUR L'ORIENTATION
       float fResult = Wc * Time.deltaTime * Mathf.Rad2Deg;
       
       // Only the yaw is integrated, from Wc = (Vr - Vl) / fE; pitch and roll are written back
       // unchanged. For example, Vr 1, Vl 0 and fE 1 give 1 rad/s, about 57.3 degrees per second.
       fB = fB + fResult;

       // ON MET A JOUR L'ELEMENT D'ORIENTATION EN UTILISANT UN
       // VECTEUR 3D

       Vector3 v;
       v.x = fA;
       v.y = fB;
       v.z = fG;

       transform.eulerAngles = v;

       // ON UPDATE LA TRANSLATION
       Vector3 v2;

       float fFORWARD_SPEED_DELTA = Vc * Time.deltaTime;

       v2.x = fFORWARD_SPEED_DELTA;
       v2.y = 0.0f;
       v2.z = 0.0f;

       // Moves along local X, the same forward axis GameController uses; with Vl = Vr = 0 nothing
       // moves here.
       transform.Translate (v2, Space.Self);
   }
}
