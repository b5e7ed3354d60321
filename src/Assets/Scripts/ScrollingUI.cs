/*
 * Each frame, builds one status line from the robot state and from the script engine's current
 * command and parameter, then writes it to a UI Text. Both references are found once in Start, and
 * a failed lookup is only logged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollingUI : MonoBehaviour
{
    public Text text;


    RobotStateHandler  RobotState;
    ScriptingEngine    Scripter;

    void Start()
    {
     text.text = "Initializing...";

      //
      // ON RECUPERE LES INFORMATONS DU ROBOT
      //
      RobotState = FindObjectOfType<RobotStateHandler>();
      Scripter   = FindObjectOfType<ScriptingEngine>();

      if(RobotState == null)
      {
           Debug.Log("Reference au RobotStateHandler null...");
      }

      if(Scripter == null)
      {
           Debug.Log("Reference au scripting engine null...");
      }


    }

    // Update is called once per frame
    void Update()
    {
        // The y shown is fZ because the robot moves on the XZ plane. Vmax reads 0 once time or
        // fuel has run out.
        string toDisplay = " Gain = " + RobotState.fTotalGain.ToString() +
                         " Fuel = " + RobotState.fFuel.ToString() +
                         " masse = " + RobotState.fTotalWeight.ToString() +
                         " temps restant = " + RobotState.fRemainingTime.ToString() +
                         " x = " + RobotState.fX.ToString() +
                         " y = " + RobotState.fZ.ToString() +
                         " Vmax = " + RobotState.fVmax.ToString() + "m/s" +
                         " \tperforming " + Scripter.szCurrentCommand + " " + Scripter.szCurrentParameter;

        text.text = toDisplay;
    }
}
