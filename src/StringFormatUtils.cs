/*
 * Caches zero-padded string forms of small integers so that repeated formatting returns the same
 * strings. The input is reduced modulo 100 or 10 before lookup. Init00 prefills the whole
 * two-digit table.
 */
using System.Collections.Generic;

public class StringFormatUtils
{
    
    #region format 00

    private static string _format0 = "{0:D1}";
    private static string _format00 = "{0:D2}";
    private static Dictionary<int, string> dictNumbers0 = new Dictionary<int, string>();
    private static Dictionary<int, string> dictNumbers00 = new Dictionary<int, string>();

    public static void Init00() {
        // Key 99 is the last entry the loop writes, so its presence is used as the sign that the
        // table has already been filled.
        if( !dictNumbers00.ContainsKey(99) ) {
            for( int i = 0 ; i < 100 ; i++ ) {
                dictNumbers00[i] = string.Format(_format00, i);
            }
        }
    }

    public static string Number00(int number) {
        // Only the last two digits are kept: 123 becomes "23" and 7 becomes "07". C# % keeps the
        // sign, so -5 stays -5 and is formatted as "-05".
        number = number % 100;

        if( !dictNumbers00.ContainsKey(number) ) {
            string str = string.Format(_format00, number);
            dictNumbers00[number] = str;
        }

        return dictNumbers00[number];
    }

    public static string Number0(int number) {
        number = number % 10;

        if( !dictNumbers0.ContainsKey(number) ) {
            string str = string.Format(_format0, number);
            dictNumbers0[number] = str;
        }

        return dictNumbers0[number];
    }

    #endregion
}
