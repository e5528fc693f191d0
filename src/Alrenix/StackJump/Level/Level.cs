/*
 * Pairs a list of platform values with a list of chunk names, one name per value at the same
 * index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alrenix.StackJump.Level{
    public class Level
    {
        private List<string> order;
        private List<PlatformValues> platformValues;
        
       

        /// <summary>
        /// Leaves both lists null until they are set through the properties.
        /// </summary>
        public Level()
        {
        }

        /// <summary>
        /// Takes the name of chunks[i] for each platform value i, so chunks needs at least as many
        /// entries as platformValues or the indexing throws; extra chunks are ignored.
        /// </summary>
        public Level(List<PlatformValues> platformValues, List<GameObject>chunks){
            this.platformValues = platformValues;
            
            order = new List<string>(this.platformValues.Count);
            
            for ( int i = 0; i < this.platformValues.Count; i++ ){
                Order.Add( chunks[i].name );
            }
        }

        public List<string> Order
        {
            get
            {
                return order;
            }

            set
            {
                order = value;
            }
        }

        public List<PlatformValues> PlatformValues
        {
            get
            {
                return platformValues;
            }

            set
            {
                platformValues = value;
            }
        }
    }
}
