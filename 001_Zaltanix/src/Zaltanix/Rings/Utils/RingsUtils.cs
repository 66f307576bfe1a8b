/*
 * List shuffling helper. ShuffleList makes an in-place Fisher–Yates pass with a System.Random
 * created on each call, where Next(n + 1) picks an index from 0 to n. Empty and single-item lists
 * are unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Rings.Utils
{
    public static class RingsUtils
    {
        #region LIST EXTENSIONS
        //---------------------------------------- LIST EXTENSIONS ---------------------------------------//

        public static void ShuffleList<T>(this List<T> list)
        {
            System.Random rng = new System.Random();

            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }


        #endregion
        
    }


}
