using UnityEngine;

public class DisplayTime : MonoBehaviour
{
    /// <summary>
    /// Whole-number time value exposed for editing in the Inspector.
    /// </summary>
    public int gTime;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
   }
}
