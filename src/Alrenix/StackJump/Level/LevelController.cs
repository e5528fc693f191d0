/*
 * Singleton that builds a run as a column of randomly picked stack prefabs under one container.
 * StartRun adds the given number of stacks, each one unit higher; clean destroys them and resets
 * the height so the next run starts again at y 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alrenix.StackJump.Level{
    public class LevelController : MonoBehaviour
    {
        public static LevelController instance;

        public List<GameObject> stacks;
        public Transform container;

        private float currentY;
		// Use this for initialization



		void Awake () {
            instance = this;
        }

        public void StartRun(int level){
            for (int i = 0; i < level; i++)
			{
				generatePlatform();
			}
        }

        
        public void clean(){
            // Destroy is deferred to the end of the frame, so childCount stays fixed while this
            // loop runs.
            for(int i = 0; i < container.childCount; i++){
                Destroy(container.GetChild(i).gameObject);
            }
            currentY = 0;
        }

        void generatePlatform(){
            // The upper bound is exclusive for integers, so any index of stacks can be picked; an
            // empty list makes the lookup throw.
            int index= Random.Range( 0, stacks.Count);
            GameObject toAdd = Instantiate(stacks[index], container);
            // Each stack is placed one unit above the last, so they form a column.
            toAdd.transform.position = new Vector3(0,currentY++,0);
            toAdd.AddComponent<Platform>();
        }
	
    }
    
}
