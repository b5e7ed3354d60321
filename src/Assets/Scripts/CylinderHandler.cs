using UnityEngine;

//cette classe sera attachee a chaque objet represente un cylindre
public class CylinderHandler : MonoBehaviour
{
   public float fGain;
   public float fWeight;
   public bool  isFull;
   public int   iID;

   void Start()
   {
        // Every cylinder starts collectable; GameController clears this after the first contact.
        isFull = true;
   }
   
   void Update()
   {
       
   }
}
