using UnityEngine;
using System.IO;       // POUR FICHIERS
using System.Text;
using UnityEngine.UI;

using System;

/// <summary>
/// Runs the script one line per command ("GO d", "TURN a", "STOP", "FINISH") by driving
/// GameController's dbSpeed and dbh1; iCode holds the current state.
/// </summary>
public class ScriptingEngine : MonoBehaviour
{
    int       iNbRotations;
    int       iNbRotationsDone;

    //.....................................................
    // CODE : -1 = finish
    //         0 = rien a faire
    //         1 = GO
    //         2 = TURN
    //.....................................................
    int   iCode;
    int   iScriptLineIndex;

    float fDistance;
    float fDistanceToDo;
    float fAngle;
    float fAngleToDo;
    float fAnglePerFrame;
    float fps;

    Vector3   v3StartingPoint;
    Vector3   v3StartingOrientation;

    GameController gControl;

    RobotStateHandler  RobotState;


    public float fToleranceDistance = 0.05f;
    public float fToleranceAngle    = 2.0f;

    /// <summary>
    /// One command per line, with words separated by spaces.
    /// </summary>
    public static string szPath2Script = "c:\\challenge\\script.txt";

    string[] tszScriptLines;
    public string szCurrentCommand;
    public string szCurrentParameter;

    float fAngleStep;
    float fDeltaT;
    void Start()
    {
        fps = Params.RefreshRate;

      //
      // ON RECUPERE LES INFORMATIONS DU GAME CONTROLLER...
      //
        gControl = FindObjectOfType<GameController>();

        if( gControl == null)
        {
            Debug.Log( "IMPOSSIBLE DE RECUPERER UNE REFERENCE SUR LE GAME CONTROLLER..." );
        }
        else
        {
             Debug.Log( "information du game controller : " );
             Debug.Log( "angle / frame = " + gControl.dbAnglePerFrame.ToString() );
             Debug.Log( "translation / frame = " + gControl.dbTranslationPerFrame.ToString() );
        }

      //
      // ON RECUPERE LES INFORMATONS DU ROBOT
      //
      RobotState = FindAnyObjectByType<RobotStateHandler>();

      // Load all lines from the file
      tszScriptLines  = File.ReadAllLines(szPath2Script, Encoding.ASCII);

      //
      // ON CONSERVE LA LISTE DES INSTRUCTIONS POUR LE PARCOURS DU PARCOURS...
      //
      iScriptLineIndex      = 0;

      for ( int i = 0; i < tszScriptLines.Length; i++)
      {
          Debug.Log("script ligne # " + i.ToString() + " : " + tszScriptLines[i] );
      }

      // The run flag is raised only when the script has at least one line.
      if( tszScriptLines.Length > 0 )
      {
           gControl.isScriptRunning = true;
      }
    }

   //
   // ORDRE POUR LANCER LE ROBOT
   //
   void RobotGo( float fDis)
   {
       // Progress is measured as straight-line distance from the recorded start, so the sign of
       // fDis only selects the direction. GO -2 drives backward until the robot is about 2 units
       // from the start.
       fDistance         = 0.0f;
       fDistanceToDo     = fDis;

       iCode             = 1;

     //on enregistre le point d'origine
     // (x,y,z) = ( fX, fY, fZ)

       v3StartingPoint.x =  RobotState.fX;
       v3StartingPoint.y =  RobotState.fY;
       v3StartingPoint.z =  RobotState.fZ;

       //
       // ON LANCE LE DEPLACEMENT...
       //
       if( fDis > 0.0 )
       {
           gControl.dbSpeed = 1.0f;
       }
       else
       {
           gControl.dbSpeed = -1.0f;
       }


       
       Debug.Log("angle / frame = " + gControl.dbAnglePerFrame.ToString()   );
       Debug.Log("translation / frame = " + gControl.dbTranslationPerFrame.ToString()   );
   }

   //
   // ORDRE POUR FAIRE TOURNER LE ROBOT
   //
   void RobotTurn( float fAng)
   {
       fAngle         = 0.0f;
       fAngleToDo     = fAng;

     //
     // ON DEFINIT LE NOMBRE DE ROTATION A SUIVIR
     //
     iNbRotations = (int)Mathf.Abs(fAngleToDo/fAnglePerFrame);
     Debug.Log( "nombre de pas a realiser pour TURN = " + iNbRotations.ToString());

     iNbRotationsDone = 0;

     iCode             = 2;

     //
     // POINT DE DEPART
     //
     v3StartingOrientation.x =  RobotState.fA;
     v3StartingOrientation.y =  RobotState.fB;
     v3StartingOrientation.z =  RobotState.fG;

     //
     // ON TOURNE !
     //     ANGLE = FCT(V0,E) => A CONTROLER
     //
     if( fAng > 0.0 )
     {
       // A positive TURN angle gives a negative rotation about Unity's up axis in GameController.
       gControl.dbh1 = -1.0f;
     }
     else
     {
       gControl.dbh1 =  1.0f;
     }
   }

   //
   // ON FAIT S'ARRETER LE ROBOT
   //
   void  RobotStop()
   {
          //
          // ON ARRETE LES VIBRATEURS...
          //
          gControl.dbh1 = 0.0f;
          gControl.dbv1 = 0.0f;
          gControl.dbSpeed = 0.0f;
   
          // Returning to 0 lets Update read the next script line.
          iCode  = 0;
  }
   
   // Update is called once per frame
   void Update()
   {

    //
    // CALCUL DU PAS D'ANGLE ::
    //           STEP
    //
    fAnglePerFrame = (float) ( RobotState.fVmax * 360.0 / (Mathf.PI * RobotState.fE * fps) );

    // Ratio of the real frame time to the target frame time: 0.04 s at 50 fps gives 2.
    float fCor = Time.deltaTime * fps;

    Debug.Log("correction = " + fCor.ToString());

    fAngleStep = fAnglePerFrame * fCor;

    //
    // DEBUT DU MOTEUR DE SCRIPT
    //
    if( iCode == 0 && iScriptLineIndex < tszScriptLines.Length)
    {
        string[]  tszBuffer = tszScriptLines[iScriptLineIndex].Split( new char[] {' ' }, StringSplitOptions.RemoveEmptyEntries);

            // Commands contain no dots, so the replacement leaves them unchanged.
            string strCmd = tszBuffer[0].Replace('.',',');

            if( strCmd.Equals("GO")==true)
            {
                 szCurrentCommand   ="GO";

                 // strCmd now holds the parameter, so the TURN, FINISH and STOP tests below
                 // compare against this value.
                 strCmd = tszBuffer[1].Replace('.',',');

                 // float.Parse uses the current culture, hence the dot-to-comma replacement.
                 float _go = float.Parse(strCmd);

                 szCurrentParameter = strCmd;
                          
                 //
                 // GO = ON ENREGISTRE LE POINT DE DEPART
                 //    ON SAUVEGARDE LE TYPE DE COMMANDE...
                 //    ON LANCE LE ROBOT
                 //
                 RobotGo( _go );

                 Debug.Log( "LANCEMENT commande GO" + _go.ToString() );
            }

            if( strCmd.Equals("TURN")==true)
            {
                 szCurrentCommand   ="TURN";
                 strCmd = tszBuffer[1].Replace('.',',');

                 float _turn = float.Parse(strCmd);
                 szCurrentParameter = strCmd;

                 //
                 // TURN = ON ENREGISTRE L'ORIENTATION DE DEPART
                 //    ON SAUVEGARDE LE TYPE DE COMMANDE...
                 //    ON FAIT TOURNER LE ROBOT
                 //
                 RobotTurn( _turn );

                 Debug.Log( "LANCEMENT commande TURN " + _turn.ToString() );
            }

            //
            // COMMANDE FINISH
            //
            if( strCmd.Equals("FINISH")==true)
            {
                // FINISH sets iCode to -1, which stops line reading and skips the end-of-script
                // and resource checks below; the index is not advanced.
                Debug.Log("FINISH...");
                szCurrentCommand   ="FINISH";
                szCurrentParameter ="";

                //
                // ON SAUVEGARDE LE SCORE
                //
                string strData = "gain = " + RobotState.fTotalGain.ToString() +
                                 " fuel = " + RobotState.fFuel.ToString()    +
                                 " temps = " + RobotState.fRemainingTime.ToString();

                // Overwrites any previous score file.
                File.WriteAllText("C:\\challenge\\score.txt", strData );

                //
                // LANCE LE BIP DE FIN...
                //
                gControl.gameFinish.Play();

                //
                // ON STOPPE LES ACTIONS DE LA MACHINE A ETAT
                //

                
                // CODE ARRET
                iCode = -1;
            }



            if( strCmd.Equals("STOP")==true)
            {
                 RobotStop();
                 // STOP completes at once: the index advances in the same frame.
                 iScriptLineIndex++;

                 szCurrentCommand   ="STOP";
                 szCurrentParameter ="";
                 Debug.Log("LANCEMENT commande STOP");
            }
    }
    else
            {
                
                 switch( iCode)
                 {
                             // iCode 0 reaches this case only once the script is exhausted. The
                             // index then keeps growing each frame, which keeps the end-of-script
                             // test true.
                             case 0: 
                               RobotStop();
                               iCode = 0;
                               iScriptLineIndex++;
                               Debug.Log("FIN instruction STOP");
                             break;

                             case 1:
                              Vector3 v3CurPos;

                              v3CurPos.x =  RobotState.fX;
                              v3CurPos.y =  RobotState.fY;
                              v3CurPos.z =  RobotState.fZ;

                              //
                              // ON CALCUL LA DISTANCE PARCOURUE DEPUIS LE POINT DE DEPART
                              //
                              fDistance = Vector3.Distance(v3CurPos,v3StartingPoint) ;

                              //
                              // CONDITION DE FIN
                              //
                              if( Math.Abs(fDistance-Math.Abs(fDistanceToDo)) <= fToleranceDistance )
                              {
                                  RobotStop();
                                  iCode = 0;
                                  iScriptLineIndex++;
                                  Debug.Log("FIN instruction GO");
                              }
                             break;

                             case 2:
                                Vector3 v3CurOrient;

                                v3CurOrient.x = RobotState.fA;
                                v3CurOrient.y = RobotState.fB;
                                v3CurOrient.z = RobotState.fG;

                                fAngle = v3CurOrient.y - v3StartingOrientation.y;

                                // Recomputed each frame because fVmax, and with it the step,
                                // changes with mass.
                                iNbRotations = (int) Mathf.Abs(fAngleToDo/fAnglePerFrame);

                                // ecart only feeds the log. It is the gap to the requested angle,
                                // folded into [0, 360) and shifted by 180; 0 measured against 90
                                // requested gives -90.
                                var ecart  = Mathf.Abs(fAngle - fAngleToDo);

                                var ecart2 = (int)(ecart / 360.0);

                                ecart = ecart - ecart2 * 360.0f;

                                ecart = ecart - 180.0f;

                                Debug.Log("TURN : ecart = " + ecart.ToString());

                                // The turn ends by counting frames, not by the measured angle.
                                if( iNbRotationsDone < iNbRotations )
                                {
                                  iNbRotationsDone++;
                                }
                                else
                                {

                                  RobotStop();
                                  iCode = 0;
                                  iScriptLineIndex++;
                                  Debug.Log("FIN instruction TURN");
                                }
                             break;
 
            }


    //
    // Uhmmm gestion de la FIN DU SCRIPT : si on a avance jusque a l'index plus grand que le nombre
    //                                     d'action dans le script...
    //

    if( iScriptLineIndex >= tszScriptLines.Length && iCode != -1 )
    {
        // Reached every frame once the script is exhausted, unless FINISH set iCode to -1.
        gControl.isScriptRunning = false;
        RobotStop();
        Debug.Log("FIN DU SCRIPT");
    }


     //
     // ON VERIFIE QUE LE TEMPS EST REST PAS ECOULE (APPEL DES FONCTIONS ACCESSEURS)
     //
     if( iCode != -1 )
     {
         // Running out of time or fuel ends the run once; iCode -1 keeps this block from
         // repeating.
         if( RobotState.fRemainingTime  <= 0.0 ||
             RobotState.fFuel           <= 0.0 )
         {
             RobotStop();

             // CODE ARRET
             iCode = -1;

          //
          // ON SAUVEGARDE LE SCORE
          //
          string strData = "gain = " + RobotState.fTotalGain.ToString() +
                           " fuel = " + RobotState.fFuel.ToString()    +
                           " temps = " + RobotState.fRemainingTime.ToString();

         // Same file as FINISH; the last write wins.
         File.WriteAllText("C:\\challenge\\score.txt", strData );

         //
         // ON SIGNALE LA DESTUCTION DU ROBOT CAR LES RESSOURCES SE SONT EPUISEES
         //
         // MISE EN ROUTE DE LA SIRENE 3
         //
         gControl.gameOver.Play();
        }
     }
  }
}
}
