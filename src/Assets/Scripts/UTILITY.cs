/*
 * Static helpers that build a textured quad mesh, convert between text and numbers, vectors, rects
 * and arrays, word-wrap text by per-character widths and format a store item's details for
 * display. The parsers and writers work in pairs: comma-separated numbers for vectors and numeric
 * arrays, colon-separated parts for string arrays. Text written by a *_TO_STRING method reads back
 * through the matching STRING_TO_* method. A number that fails to parse never throws; it becomes
 * zero, or the whole array comes back empty. GENERATEINFO uses STRING_TO_FLOAT to scale some stats
 * for display.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class UTILITY : object
{

	/// <summary>
	/// Builds a quad centred on the origin in the XY plane with corners at plus and minus width and
	/// height, so it spans twice the rect's size. The rect's x and y only shift the UVs, which
	/// cover x..x+width by y..y+height. Example: Rect(0.5, 0, 0.5, 1) gives a 1 by 2 quad mapped to
	/// the right half of the texture.
	/// </summary>
	public static Mesh RECT_MESH( Rect dimensions )
	{
		Mesh new_mesh = new Mesh();
		Vector3[] new_vertices = new Vector3[4];
		new_vertices[0] = new Vector3( dimensions.width, dimensions.height, 0 );
		new_vertices[1] = new Vector3( -dimensions.width, dimensions.height, 0 );
		new_vertices[2] = new Vector3( -dimensions.width, -dimensions.height, 0 );
		new_vertices[3] = new Vector3( dimensions.width, -dimensions.height, 0 );

		Vector2[] new_uvs = new Vector2[ 4 ];
		new_uvs[0] = new Vector2( dimensions.x + dimensions.width, dimensions.y + dimensions.height );
		new_uvs[1] = new Vector2( dimensions.x, dimensions.y + dimensions.height );
		new_uvs[2] = new Vector2( dimensions.x, dimensions.y );
		new_uvs[3] = new Vector2( dimensions.x + dimensions.width, dimensions.y );

		// The two triangles, 2-1-0 and 0-3-2, share the diagonal between corners 0 and 2 and wind
		// the same way, so both face the same side.
		int[] new_tris = new int[6];
		new_tris[0] = 0x2;
		new_tris[1] = 0x1;
		new_tris[2] = 0x0;
		new_tris[3] = 0x0;
		new_tris[4] = 0x3;
		new_tris[5] = 0x2;

		new_mesh.vertices = new_vertices;
		new_mesh.uv = new_uvs;
		new_mesh.triangles = new_tris;
		new_mesh.RecalculateNormals();
		return new_mesh;
	}

	/// <summary>
	/// Returns 0 both for "0" and for text that is not an integer, so callers cannot tell the two
	/// apart.
	/// </summary>
	public static int STRING_TO_INT( string input )
	{
		int return_val;

		bool worked = int.TryParse( input, out return_val );
		if( !worked )
		{
			return_val = 0;
		}
		return return_val;
	}

	/// <summary>
	/// Parses with the current culture, so the decimal mark it accepts can differ from the
	/// invariant '.' that the vector, rect and float-array parsers use.
	/// </summary>
	public static float STRING_TO_FLOAT( string input )
	{
		float return_val;

		bool worked = float.TryParse( input, out return_val );
		if( !worked )
		{
			return_val = 0.0f;
		}
		return return_val;
	}

	/// <summary>
	/// Reads the first three comma-separated parts with the invariant culture. Fewer than three
	/// parts gives zero, parts past the third are ignored, and each part that fails becomes 0.
	/// Example: "1,abc,2.5,9" gives (1, 0, 2.5).
	/// </summary>
	public static Vector3 STRING_TO_VECTOR3( string input )
	{
		string[] params_array = input.Split( new char[1] { ',' } );
		if( params_array.Length < 3 )
		{
			return Vector3.zero;
		}

		bool worked;
		float val;
		worked = float.TryParse( params_array[ 0 ], NumberStyles.Float, CultureInfo.InvariantCulture, out val );
		if( !worked )
		{
			val = 0.0f;
		}
		float val2;
		worked = float.TryParse( params_array[ 1 ], NumberStyles.Float, CultureInfo.InvariantCulture, out val2 );
		if( !worked )
		{
			val2 = 0.0f;
		}
		float val3;
		worked = float.TryParse( params_array[ 2 ], NumberStyles.Float, CultureInfo.InvariantCulture, out val3 );
		if( !worked )
		{
			val3 = 0.0f;
		}

		return new Vector3( val, val2, val3 );
	}

	/// <summary>
	/// Follows the same rules with two parts: "3" alone gives (0,0), and "3,4,5" gives (3,4).
	/// </summary>
	public static Vector2 STRING_TO_VECTOR2( string input )
	{
		string[ ] params_array = input.Split( new char[ 1 ] { ',' } );
		if( params_array.Length < 2 )
		{
			return Vector2.zero;
		}

		bool worked;
		float val;
		worked = float.TryParse( params_array[ 0 ], NumberStyles.Float, CultureInfo.InvariantCulture, out val );
		if( !worked )
		{
			val = 0.0f;
		}
		float val2;
		worked = float.TryParse( params_array[ 1 ], NumberStyles.Float, CultureInfo.InvariantCulture, out val2 );
		if( !worked )
		{
			val2 = 0.0f;
		}

		return new Vector2( val, val2 );
	}

	/// <summary>
	/// Parts are read in the order x, y, width, height; fewer than four parts gives an all-zero
	/// rect.
	/// </summary>
	public static Rect STRING_TO_RECT( string input )
	{
		string[] params_array = input.Split( new char[1] { ',' } );
		if( params_array.Length < 4 )
		{
			return new Rect( 0.0f, 0.0f, 0.0f, 0.0f );
		}

		bool worked;
		float val;
		worked = float.TryParse( params_array[ 0 ], NumberStyles.Float, CultureInfo.InvariantCulture, out val );
		if( !worked )
		{
			val = 0.0f;
		}
		float val2;
		worked = float.TryParse( params_array[ 1 ], NumberStyles.Float, CultureInfo.InvariantCulture, out val2 );
		if( !worked )
		{
			val2 = 0.0f;
		}
		float val3;
		worked = float.TryParse( params_array[ 2 ], NumberStyles.Float, CultureInfo.InvariantCulture, out val3 );
		if( !worked )
		{
			val3 = 0.0f;
		}
		float val4;
		worked = float.TryParse( params_array[ 3 ], NumberStyles.Float, CultureInfo.InvariantCulture, out val4 );
		if( !worked )
		{
			val4 = 0.0f;
		}

		return new Rect( val, val2, val3, val4 );
	}

	/// <summary>
	/// All-or-nothing: one part that fails to parse returns an empty array rather than a partial
	/// one. Example: "1,2" gives {1,2}, but "1,,2" gives {} because the empty middle part fails. An
	/// empty string also gives {}, since Split still yields one empty part.
	/// </summary>
	public static float[] STRING_TO_FLOAT_ARRAY( string str )
	{
		string[] params_array = str.Split( new char[1] { ',' } );
		float[] ret_val_array = new float[params_array.Length];
		float val = 0.0f;
		for( int i = 0; i < params_array.Length; i++ )
		{
			bool worked = float.TryParse( params_array[ i ], NumberStyles.Float, CultureInfo.InvariantCulture, out val );
			if( !worked )
			{
				return new float[0];
			}
			ret_val_array[ i ] = val;
		}
		return ret_val_array;
	}

	/// <summary>
	/// Uses the same all-or-nothing rule as the float version, but the ints parse with the current
	/// culture.
	/// </summary>
	public static int[] STRING_TO_INT_ARRAY( string str )
	{
		string[] params_array = str.Split( new char[1] { ',' } );
		int[] ret_val_array = new int[params_array.Length];
		int val = 0;
		for( int i = 0; i < params_array.Length; i++ )
		{
			bool worked = int.TryParse( params_array[ i ], out val );
			if( !worked )
			{
				return new int[0];
			}
			ret_val_array[ i ] = val;
		}
		return ret_val_array;
	}

	public static string[] STRING_TO_STRING_ARRAY( string str )
	{
		// Splitting on ':' reverses STRING_ARRAY_TO_STRING as long as no element itself contains a
		// colon.
		return str.Split( new char[ 1 ] { ':' } );
	}

	/// <summary>
	/// Writes the invariant-culture form that STRING_TO_FLOAT_ARRAY reads back. An empty array
	/// gives an empty string, which reads back as an empty array.
	/// </summary>
	public static string FLOAT_ARRAY_TO_STRING( float[] float_array )
	{
		if( float_array.Length < 1 )
		{
			return string.Empty;
		}

		// The first element is written alone so that commas only fall between elements: {1, 2.5}
		// becomes "1,2.5".
		int index = 0;
		string ret_val = float_array[ index ].ToString( CultureInfo.InvariantCulture );
		while( index < float_array.Length - 1 )
		{
			++index;
			ret_val += "," + float_array[ index ].ToString( CultureInfo.InvariantCulture );
		}
		return ret_val;
	}

	public static string INT_ARRAY_TO_STRING( int[] int_array )
	{
		if( int_array.Length < 1 )
		{
			return string.Empty;
		}

		int index = 0;
		string ret_val = int_array[ index ].ToString();
		while( index < int_array.Length - 1 )
		{
			++index;
			ret_val += "," + int_array[ index ].ToString();
		}
		return ret_val;
	}

	public static string STRING_ARRAY_TO_STRING( string[] string_array )
	{
		if( string_array.Length < 1 )
		{
			return string.Empty;
		}

		int index = 0;
		string ret_val = string_array[ index ];
		while( index < string_array.Length - 1 )
		{
			++index;
			ret_val += ":" + string_array[ index ];
		}
		return ret_val;
	}

	public static string VECTOR3_TO_STRING( Vector3 vector3 )
	{
		// The invariant culture keeps '.' as the decimal mark, so the commas stay unambiguous for
		// STRING_TO_VECTOR3.
		return ( vector3.x.ToString( CultureInfo.InvariantCulture ) + "," + vector3.y.ToString( CultureInfo.InvariantCulture ) + "," + vector3.z.ToString( CultureInfo.InvariantCulture ) );
	}

	/// <summary>
	/// Sums per-character widths from PlayerInfo.kerning_values, indexed by character code, so
	/// every character in text needs an entry there. word collects characters up to and including a
	/// space; word_width counts the word without spaces, and line_width counts the current line.
	/// When a non-space character pushes the line past max_width, a newline goes in before the
	/// pending word and the line restarts at that word's width.
	/// </summary>
	public static string WRAP_A_STRING( string text, int max_width )
	{
		int line_width = 0;
		int letter_width;
		string my_returned_text = string.Empty;
		string word = string.Empty;
		int word_width = 0;
		bool end_word = false;
		foreach( char c in text )
		{
			letter_width = PlayerInfo.kerning_values[System.Convert.ToInt32(c)];
			if( c == ' ' )
			{
				end_word = true;
			}
			else
			{
				word_width += letter_width;
			}
			word += c;
			line_width += letter_width;
			if( word_width > max_width )
			{
				end_word = true;
			}
			else if( c != ' ' && line_width > max_width )
			{
				my_returned_text += "\n";
				line_width = word_width;
			}
			
			if( end_word )
			{
				end_word = false;
				my_returned_text += word;
				word = string.Empty;
				word_width = 0;
				line_width += word_width;
			}
		}
		return my_returned_text + word;
	}

	/// <summary>
	/// Returns two newline-separated columns, labels then values, joined by a single '|' so the
	/// caller can split them apart. Level is listed only above 1, and currency grants only above 0.
	/// Each effect other than "BaseStats" adds a blank label line and its InternalName as a value.
	/// Stats named in non_effect_vars are left out.
	/// </summary>
	public static string GENERATEINFO( StoreItem store_item )
	{
		List<string> non_effect_vars = new List<string>() { "Prefab", "Durability Cost", "Armor Cost", "Top Speed Cost", "Acceleration Cost", "Maneuverability Cost" };
		string ret_names = string.Empty;
		string ret_values = string.Empty;

		if( store_item.RequiredLevel > 1 )
		{
			ret_names += "Requires Level:\n";
			ret_values += store_item.RequiredLevel + "\n";
		}
		if( store_item.SwampBucks_Granted > 0 )
		{
			ret_names += "Grants Swamp Bucks:\n";
			ret_values += store_item.SwampBucks_Granted + "\n";
		}
		if( store_item.CajunCoins_Granted > 0 )
		{
			ret_names += "Grants Cajun Coins:\n";
			ret_values += store_item.CajunCoins_Granted + "\n";
		}

		if( store_item.effects.Count > 0 )
		{
			ret_names += "Effects:\n";
			foreach( KeyValuePair<string,Dictionary<string,string> > pair in store_item.effects )
			{
				//prepartion for "Effects:" label is done here
				if( pair.Key != "BaseStats" )
				{
					ret_names += "\n";
					ret_values += pair.Value["InternalName"] + "\n";
				}
			}
		}

		foreach( KeyValuePair<string, string> pair in store_item.stats )
		{
			if( non_effect_vars.Contains( pair.Key ) )
			{
				//these are special, shouldn't affect the text size and don't need any text areas or UI
				continue;
			}

			// Stats are scaled for display: Acceleration times 50 ("0.4" shows 20), Top Speed
			// times 10 plus " mph" ("3.5" shows "35 mph"), and Maneuverability times 10. An
			// unparsable value shows 0.
			switch( pair.Key )
			{
			case "Acceleration":
				ret_names += pair.Key + ":\n";
				ret_values += ( STRING_TO_FLOAT( pair.Value ) * 50.0f ).ToString() + "\n";
				break;
			case "Top Speed":
				ret_names += pair.Key + ":\n";
				ret_values += ( STRING_TO_FLOAT( pair.Value ) * 10.0f ).ToString() + " mph\n";
				break;
			case "Maneuverability":
				ret_names += pair.Key + ":\n";
				ret_values += ( STRING_TO_FLOAT( pair.Value ) * 10.0f ).ToString() + "\n";
				break;
			case "Damage":
				ret_names += pair.Key + ":\n";
				// Only the part before the first ':' is shown, so "25:3" displays 25.
				ret_values +=  pair.Value.Split( new char[1] { ':' } )[0] + "\n";
				break;
				
			default:
				ret_names += pair.Key + ":\n";
				ret_values += pair.Value + "\n";
				break;
			}
		}
		return ret_names + '|' + ret_values;
	}
}
