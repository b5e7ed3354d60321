/*
 * Holds the frame rate that GameController and ScriptingEngine both use to scale motion.
 */
using UnityEngine;

public class Params : MonoBehaviour
{
   public static int RefreshRate = 50;
}
