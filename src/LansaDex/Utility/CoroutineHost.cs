/*
 * Singleton MonoBehaviour that runs enumerators returned by delegates as Unity coroutines. It
 * packs the delegate, plus any extra arguments, into one object array and starts RunCoroutine by
 * name with that array as its single argument.
 */
using UnityEngine;
using System.Collections;

namespace LansaDex.Utility
{
    public class CoroutineHost : Singleton<CoroutineHost>
    {
        public delegate IEnumerator CoroutineMethodNoParams();
        public delegate IEnumerator CoroutineMethodParams(object[] paramArray);

        public CoroutineHost() : base()
        {
        }

        // this gets called by StartCoroutine("RunCoroutine") internally, used to run delegates as routines.
        private IEnumerator RunCoroutine(object[] paramArray)
        {
            // Index 0 holds the delegate; the parameter form receives the whole array, so its own
            // arguments start at index 1.
            return (paramArray[0] is CoroutineMethodNoParams) ? ((CoroutineMethodNoParams)paramArray[0])() : ((CoroutineMethodParams)paramArray[0])(paramArray);
        }

        public void StartCoroutineDelegate(CoroutineMethodNoParams coroutineMethod)
        {
            object[] paramArray = new object[1];
            paramArray[0] = coroutineMethod;
            StartCoroutine("RunCoroutine", paramArray);
        }

        public void StartCoroutineDelegate(CoroutineMethodParams coroutineMethod, object[] extraParams)
        {
            object[] paramArray = new object[1];

            if(extraParams != null)
            {
                paramArray = new object[1 + extraParams.Length];
                // extraParams {a, b} becomes {delegate, a, b}; null extraParams leaves a
                // one-element array holding only the delegate.
                System.Array.Copy(extraParams, 0, paramArray, 1, extraParams.Length);
            }

            paramArray[0] = coroutineMethod;
            StartCoroutine("RunCoroutine", paramArray);
        }
    }
}
