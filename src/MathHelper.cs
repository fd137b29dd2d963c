/*
 * Encodes a boxed value as an uppercase hex string of its raw bytes, choosing the encoding by
 * exact runtime type. Any other type, such as long, gives an empty string, and a null argument
 * throws at GetType. Numbers use the system byte order of BitConverter, so on a little-endian
 * machine int 1 gives "01000000".
 */
using UnityEngine;
using System;

public class MathHelper {

	public static string convertToHex(object v)
	{
        if (v.GetType() == typeof(short))
		{
			byte[] bb = BitConverter.GetBytes((short)v) ;
			return BitConverter.ToString( bb ).Replace( "-", string.Empty );
		}
        else if (v.GetType() == typeof(int))
		{
			byte[] bb = BitConverter.GetBytes((int)v) ;
			return BitConverter.ToString( bb ).Replace( "-", string.Empty );
		}
        else if (v.GetType() == typeof(float))
        {
            byte[] bb = BitConverter.GetBytes((float)v);
            return BitConverter.ToString(bb).Replace("-", string.Empty);
        }
        else if (v.GetType() == typeof(byte))
        {
            return BitConverter.ToString(new byte[] { (byte)v }).Replace("-", string.Empty);
        }
        else if (v.GetType() == typeof(Vector2))
		{
			Vector2 vect = (Vector2)v;
			return BitConverter.ToString( BitConverter.GetBytes(vect.x) ).Replace( "-", string.Empty ) +
             BitConverter.ToString( BitConverter.GetBytes(vect.y) ).Replace( "-", string.Empty ) ;
		}
        else if (v.GetType() == typeof(Vector3))
		{
			Vector3 vect = (Vector3)v;
			return BitConverter.ToString( BitConverter.GetBytes(vect.x) ).Replace( "-", string.Empty ) +
             BitConverter.ToString( BitConverter.GetBytes(vect.y) ).Replace( "-", string.Empty ) +
             BitConverter.ToString( BitConverter.GetBytes(vect.z) ).Replace( "-", string.Empty );
		}
		else if(v.GetType() == typeof(string))
		{
			// Each char is cast to its low byte and a zero byte is appended, so "AB" gives
			// "414200". Characters above 255 lose their high byte.
			string s = (string)v;
			byte[] bb = new byte[s.Length +1] ;
			for( int i = 0 ; i < s.Length ; i ++)
			{
				bb[i] = (byte)s[i];
			}
            bb[s.Length] = 0; //end of string
			return BitConverter.ToString( bb ).Replace( "-", string.Empty );
		}
		return String.Empty;
	}
}
