/*
 * When it starts, destroys this object's children and creates one tile per level of the chosen
 * category. A category with 12 levels gets 12 tiles with level indices 0 to 11.
 */
using UnityEngine;
using Alrenix.StackJump.LevelManager;

namespace Alrenix.StackJump.UI
{
    public class LevelSelectTileGenerator : MonoBehaviour
    {
        public GameObject tilePrefab;
        public int categoryID;


        void Start ()
        {
            LevelSettings.LevelCategory category = LevelManager.LevelManager.instance.levelSettings.LevelCategories[categoryID];

            int count = category.Levels.Length;
        
            foreach(Transform t in transform)
            {
                Destroy(t.gameObject);
            }        

            for (int i = 0; i < count; i++)
            {
                GameObject tile = Instantiate(tilePrefab, this.transform);
                // Resets scale and position so each tile starts at unit size at the parent's
                // origin.
                tile.transform.localScale = Vector3.one;
                tile.transform.localPosition = Vector3.zero;

                tile.GetComponent<LevelSelectTile>().Init(categoryID, i);
            }
	    }
       
    }
}
