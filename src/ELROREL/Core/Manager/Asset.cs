/*
 * Pairs a loaded object with its path and a reference count that starts at 0; IncreaseRC and
 * ReduceRC each change the count by one.
 */
namespace ELROREL.Core.Manager
{
    using UnityEngine;    

    public class Asset
    {
        public int rc;

        public string path;

        public Object obj;

        public Asset(string path, Object obj)
        {
            this.rc = 0;
            this.path = path;
            this.obj = obj;
        }

        public void IncreaseRC()
        {
            this.rc++;
        }

        public void ReduceRC()
        {
            this.rc--;
        }

        /// <summary>
        /// Returns null when obj is not a T.
        /// </summary>
        public T GetObject<T>() where T : Object
        {
            return this.obj as T;
        }
    }
}
