/*
 * Turns CHARA_TYPE values into resource paths: both GeneratePath overloads take an explicit table
 * entry when one exists and otherwise format the enum name, converted to PascalCase, into the
 * caller's pattern.
 */
using System.Collections.Generic;
using System.Linq;


public static class CharaTypeExtensions
{
    // convert to PascalCase string
    public static string ToPascalCaseString( this CHARA_TYPE charaType )
    {
        System.Func<string, string> capitalizeWord = (string s) =>
        {
            if ( s.Length <= 1 )
            {
                return s.ToUpper();
            }
            return char.ToUpper( s[0] ) + s.Substring( 1 ).ToLower();
        };

        // Splits the enum name on underscores, capitalises each part's first letter and lowercases
        // the rest, then joins without a separator: MINI_DRAGON becomes "MiniDragon".
        return string.Join( string.Empty
                          , ( from s in charaType.ToString().Split( '_' )
                              select capitalizeWord( s ) ).ToArray() );
    }

    public static string GeneratePath( this CHARA_TYPE charaType, string[] paths, string format )
    {
        string result = null;

        int index = (int)charaType;
        // The enum's numeric value is used as the array index; out-of-range values and null
        // entries both fall through to the formatted name.
        if ( index >= 0 && index < paths.Length )
        {
            result = paths[index];
        }

        if ( result == null )
        {
            result = string.Format( format, charaType.ToPascalCaseString() );
        }
        return result;
    }

    public static string GeneratePath( this CHARA_TYPE charaType, Dictionary<CHARA_TYPE, string> paths, string format )
    {
        string result = null;

        if ( !paths.TryGetValue( charaType, out result ) )
        {
            result = string.Format( format, charaType.ToPascalCaseString() );
        }
        return result;
    }

}
