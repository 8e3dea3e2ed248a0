/*
 * Lookup text built once by init: decimal strings for 0 to 199 and char arrays "0%" to "100%".
 * getCharArray writes an unsigned number's digits into a caller's buffer, ending with '\0'.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
	internal class StringConstants
	{
        /// <summary>
        /// Capacity starts at 0 with a maximum of 10 characters, so "100%" fits.
        /// </summary>
        private static StringBuilder sb = new StringBuilder(0,10);
        private static String s = null;
		public static char[][] percentageToCharArray = new char[101][];
		public static string[] intToString = new string[200];
		public static char[] emptyCharArray = new char[0];
		public static char[] velberexGamesCharArray = "VelbeRex Games 2012".ToCharArray();
		public static void init()
		{
			for(int i = 0; i < StringConstants.intToString.Length; i++)
			{
				StringConstants.intToString[i] = i.ToString();
			}
			for(int i = 0; i < StringConstants.percentageToCharArray.Length; i++)
			{
				sb.Remove(0, sb.Length);
                sb.Append(i);
                sb.Append("%");
				// Each entry gets its own array, taken from a fresh string.
				StringConstants.percentageToCharArray[i] = sb.ToString().ToCharArray();
			}
		}
        public static void getCharArray(uint i, ref char[] array)
        {
            uint scratch = i;
            int currentIndex = 0;
            // Place values run from 10,000,000 down to 1. A zero digit is written only after a
            // nonzero one, which drops leading zeros. For 305: '3' at 100, '0' at 10, '5' at 1,
            // then '\0'.
            for (uint placeFactor = 10000000; placeFactor > 0; placeFactor /= 10)
            {
                
                if (scratch >= placeFactor)
                {
                    uint digit = scratch / placeFactor;
                    // 48 is the code of '0'.
                    array[currentIndex++] = (char)(48 + digit);
                    scratch %= placeFactor;
                }
                else if (currentIndex > 0)
                {
                    array[currentIndex++] = '0';
                }

            }
            // An input of 0 writes nothing in the loop, so a single '0' is added here.
            if (currentIndex == 0)
            {
                array[currentIndex++] = '0';
            }
            array[currentIndex] = '\0';
        }
	}
}
