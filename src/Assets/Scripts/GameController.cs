/*
 * Drives the robot's transform from command values set by ScriptingEngine. Start gathers the
 * RobotStateHandler, a gray material and tagged audio sources, then plays the start sound. Each
 * Update turns dbh1 and dbSpeed into a rotation and a local-X translation, sized from the robot's
 * current fVmax and Params.RefreshRate. Touching a cylinder moves its weight and gain into the
 * robot state once and turns it gray, which in turn lowers fVmax through RobotStateHandler.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    public bool usrDbg;
    private Vector3 v3Vitesse;
    private Vector3 v3Position;


    /// <summary>
    /// Found among this object's children; its fVmax and fE size every movement step below.
    /// </summary>
    private RobotStateHandler RobotState;

    private Material grayMat;

    public float dbv1;
    public float dbh1;
    public float dbSpeed;

    /// <summary>
    /// Set by ScriptingEngine: true once a non-empty script is loaded, false when the script runs
    /// out of lines.
    /// </summary>
    public bool isScriptRunning;
    /// <summary>
    /// Recomputed every Update, so these initial values only hold until the first frame.
    /// </summary>
    public double dbAnglePerFrame=0.1;
    public double dbTranslationPerFrame =0.01;

    private AudioSource soundHit;
    private AudioSource gameStart;
    /// <summary>
    /// Public because ScriptingEngine plays these when the script finishes or when time or fuel
    /// runs out.
    /// </summary>
    public  AudioSource gameOver;
    public  AudioSource gameFinish;

   void Start()
   {
        isScriptRunning = false;
       

        v3Vitesse.x = 0.0f;
        v3Vitesse.y = 0.0f;
        v3Vitesse.z = 0.0f;

        //
        // REFERENCES AUX COULEURS
        //
        grayMat   = Resources.Load("gray-cylinder" )as Material;
        if( grayMat == null )
        {
             Debug.Log("reference du materiau GRAY == null...");
        }

        //
        // REFERENCE AU STATE DU ROBOT
        //
        RobotState = GetComponentInChildren<RobotStateHandler>();
        if( RobotState == null)
        {
            Debug.Log("Impossible d'obtenir l'etat du robot...\n");
        }

        //
        // ON RECUPERE LA LISTE DES CONTROLEURS
        //
        string[] listCtrl =  Input.GetJoystickNames();
        Debug.Log( string.Join("game controllers : \n", listCtrl) );

        //
        // INITIALISATION DES REFERENCES A LA SIRENE
        //
        Object oSoundHit = GameObject.FindWithTag("hit-sound");
        Object oSoundStart = GameObject.FindWithTag("start-sound");
        Object oSoundGameOver = GameObject.FindWithTag("gameover-sound");
        Object oSoundFinish = GameObject.FindWithTag("finish-sound");

        if ( oSoundHit == null)
        {
                 Debug.Log("IMPOSSIBLE DE CHARGER L'OBJET INITIAL OSoundHit...");
        }
        soundHit   =  Unity.VisualScripting.ConversionUtility.ConvertTo<AudioSource>(oSoundHit);
        gameStart  =  Unity.VisualScripting.ConversionUtility.ConvertTo<AudioSource>(oSoundStart);
        gameOver   =  Unity.VisualScripting.ConversionUtility.ConvertTo<AudioSource>(oSoundGameOver);
        gameFinish =  Unity.VisualScripting.ConversionUtility.ConvertTo<AudioSource>(oSoundFinish);

        if (soundHit == null)
        {
           Debug.Log("probleme au chargement de la source audio [pacman_chomp]");
        }

        if (gameStart == null)
        {
           Debug.Log("probleme au chargement de la source audio [pacman_beginning]");
        }

        // Zero commands keep the robot still until the script engine issues GO or TURN.
        dbv1 = 0f;
        dbh1 = 0f;
        dbSpeed = 0f;

        gameStart.Play();
   }
   
   void Update()
   {
       if(usrDbg)
       {
           Debug.Log("v1 = " + dbv1.ToString() + " h1 = " + dbh1.ToString() );
           Debug.Log("speed = " + dbSpeed.ToString() );
       }

       //
       // TRANSLATION DU ROBOT
       //
       float frameRate = Params.RefreshRate;
       // The steps below are per frame, not per second, so the target frame rate is pinned to the
       // same value used to size them.
       Application.targetFrameRate = Params.RefreshRate;

       // 360/(π·fE) turns the speed into degrees; with fVmax 1, fE 1 and 50 fps, that is about
       // 2.29 degrees and 0.02 units per frame.
       dbAnglePerFrame       = RobotState.fVmax * 360.0 / (Mathf.PI * RobotState.fE * frameRate);
       dbTranslationPerFrame = ( RobotState.fVmax             / frameRate);

       // dbh1 is -1, 0 or +1; ScriptingEngine sets -1 for a positive TURN angle.
       transform.Rotate(Vector3.up, (float)(dbh1*dbAnglePerFrame));

       Vector3 v3;
       // Local X is forward; a dbSpeed of +1 or -1 picks forward or backward for GO.
       v3.x = (float)(dbSpeed * dbTranslationPerFrame);
       v3.y = 0.0f;
       v3.z = 0.0f;

       transform.Translate (v3, Space.Self);
   }


  void OnTriggerEnter(Collider other)
  {
      //
      // CETTE METHODE VOUS PERMET DE GERER LES COLLISIONS AVEC LES OBJETS DE LA MAP
      //

       //
       // COLLISION AVEC UN CYLINDRE = ac tag cylindre
       //         ON DOIT RECUPERER SA MASSE ET SON GAIN
       //
       if(  other.tag == "cylindre") 
       {
           CylinderHandler ch = other.GetComponentInChildren<CylinderHandler>();

           Debug.Log( "COLLISION avec objet de tag : " + other.tag );

           if( ch != null )
           {
               Debug.Log( "cylindre : ID      = " + ch.iID.ToString()      );
               Debug.Log( "cylindre : Is full = " + ch.isFull.ToString() );

               if( ch.isFull )
               {
                   Debug.Log( "cylindre : masse   = " + ch.fWeight.ToString() );
                   Debug.Log( "cylindre : gain    = " + ch.fGain.ToString()   );
               }
               else
               {
                 Debug.Log( "cylindre DEJA COLLECTE" );
               }
           }

           //
           // ON RECUPERE LE GAIN DU CYLINDRE
           //
           RobotState.fTotalWeight   += ch.fWeight;
           // Extra weight raises fq and lowers fVmax on the robot's next update: two type-2
           // cylinders (weight 4) give fq = 3·4+100 = 112 and fVmax = e^(-0.0698·4) ≈ 0.76.
           RobotState.fTotalGain     += ch.fGain;
           
           // The totals were added regardless of isFull, but an already collected cylinder adds
           // nothing because its weight and gain are zeroed below, so only the first contact
           // counts and plays the sound.
           if( ch.isFull )
           {
               soundHit.Play();
               Debug.Log( "nouvelle masse robot = " + RobotState.fTotalWeight.ToString() );
               Debug.Log( "nouveau  gain  robot = " + RobotState.fTotalGain.ToString() );
           }

           //
           // ON MODIFIE LE CYLINDRE POUR L'INDIQUER COMME COLLECTE
           //    mass = 0
           //    gain = 0
           //
           ch.fWeight = 0.0f;
           ch.fGain   = 0.0f;
           ch.isFull = false ;

           Renderer rd = other.GetComponent<Renderer>();
           if( rd != null )
           {
               rd.enabled = true;
               // The gray material shows in the scene that this cylinder has been collected.
               rd.material = grayMat;
           }


           //
           // AFFICHAGE DU STATE DU ROBOT
           //
           Debug.Log( "consommation instantannee = " + RobotState.fq.ToString()          + " unites / m"  );
           Debug.Log( "carburant restant         = " + RobotState.fFuel.ToString()       + " unites"  );
           Debug.Log( "distance parcourue        = " + RobotState.fTotalD.ToString() + " m"  );
           Debug.Log( "vitesse maximale          = " + RobotState.fVmax.ToString()       + " m/s"  );
           // Ground coordinates are X and Z, so fZ is printed under the label Y.
           Debug.Log( "position courante         : X = " + RobotState.fX.ToString() + " Y = " + RobotState.fZ.ToString() );
           Debug.Log( "orientation courante : A = " + RobotState.fA.ToString() + " B = " + RobotState.fB.ToString() +
                      " C = " + RobotState.fG.ToString() );
           Debug.Log( "temps restant             = " + RobotState.fRemainingTime.ToString() );
       }
   }
}
