using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using System;

/// <summary>
/// Builds the map at start: one cylinder per line of the map file, placed on the ground plane and
/// configured by its type.
/// </summary>
public class GameStart : MonoBehaviour
{
    /// <summary>
    /// Each line holds "x z type" separated by spaces.
    /// </summary>
    public static string szPath2MapData = "c:\\challenge\\donnees-map.txt";

    /// <summary>
    /// Both lists grow together, with one entry per map line at the same index.
    /// </summary>
    List<Vector3> lCylinders        = new List<Vector3>();
    List<int>     lCylindersType    = new List<int>();
    void Start()
    {
        //
        // RECUPERATION DES REFERENCES AU PREFAB ET AU MATERIAU
        //
        Material redMat    =  Resources.Load("red-cylinder-opaque"  )as Material;
        if( redMat == null )
        {
             Debug.Log("la reference au ROUGE est nulle...");
        }

        Material greenMat    =  Resources.Load("green-cylinder-opaque"  )as Material;
        Material blueMat     =  Resources.Load("blue-cylinder-opaque"  )as Material;

        UnityEngine.Object myPrefab = Resources.Load("MyCylinder");
        if (myPrefab == null)
        {
             Debug.Log("la reference au prefab est nulle...");
        }

        //
        // LECTURE EN LIGNE DU FICHIER QUI CONTIENT LES DONNEES DE LA MAP
        //
        String[] lines;

        lines = File.ReadAllLines(szPath2MapData, Encoding.ASCII);

        int i;

        Vector3 v;

        for (i = 0; i < lines.Length; i++)
        {
          Debug.Log(lines[i]);

        // WARNING !!! ON a des float qui au lieu d'etre au facon anglaise utilisent des virgule comme separateur...

        // ON LIT LE X
          string[] words = lines[i].Split( new char[] {' ' }, StringSplitOptions.RemoveEmptyEntries);
          // Double.Parse uses the current culture, so dots are turned into commas for a
          // comma-decimal culture: "2.5" becomes "2,5".
          string s2 = words[0].Replace('.',',');
          Debug.Log("chaine courante = " + s2);
          v.x = (float)Double.Parse(s2);

        // ON LIT LE Y
          s2 = words[1].Replace('.',',');
          // The second value is the depth coordinate, so it is stored in z on the X/Z plane.
          v.z = (float)Double.Parse(s2);

          v.y = 0.0f; // toujours a la meme hauteur sur le plane...

          lCylinders.Add(v);

          s2 = words[2].Replace('.',',');
          // Parsed as a number and then truncated, so "2.0" gives type 2.
          int dbLineType = (int)Double.Parse(s2);

          lCylindersType.Add(dbLineType);
          //
          // LE DERNIER VALEUR EST COMPRISE ENTRE 1-2 et 3 
          // PUIS ON INSTANCIE UN OBJET DE CE TYPE
          //
          GameObject instance = Instantiate(myPrefab)as GameObject;
          instance.transform.position = v;

          CylinderHandler ch = instance.GetComponentInChildren<CylinderHandler>();
          Renderer rd = instance.GetComponent<Renderer>();

          // IDs are the 1-based line numbers of the map file.
          ch.iID = i+1;

           // Type 3 gives gain 3 for mass 2, while type 2 gives 2 for 2. Any other value keeps the
           // prefab's gain, mass and material.
           switch( dbLineType )
           {
                case 1:
                     Debug.Log("type 1");
                     ch.fGain   = 1.0f;
                     ch.fWeight = 1.0f;
                     rd.material  = redMat;
                break;

                case 2:
                     Debug.Log("type 2");
                     ch.fGain   = 2.0f;
                     ch.fWeight = 2.0f;
                     rd.material   = greenMat;
                break;

                case 3:
                     Debug.Log("type 3");
                     ch.fGain   = 3.0f;
                     ch.fWeight = 2.0f;
                     rd.material = blueMat;
                break;

               default:
               break;
          }

        }
    }

    // Update is called once per frame
    void Update()
    {

    }

}
