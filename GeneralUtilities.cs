/*
 * Static helpers in four groups: colours from HSV values or from a fixed palette, XML text
 * elements, parsing (exact-format times, quoted CSV lines, and doubles that turn into NaN when
 * they fail), and 3-D rotations. Every rotation wrapper loops over NMath vectors or a matrix and
 * calls RotateAngles once per element. RotateAngles tilts a vector by two angles and turns it
 * about the vertical axis by a declination. ExtractEulerAngles reads angles back out of a 3×3
 * matrix. The methods share no state, so they can be called in any order.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Globalization;
using CenterSpace.NMath.Core;

	public class GeneralUtilities {

		#region public static Color HsvToColor(int hue, int sat, int val) {
		/// <summary>
		/// Hue is in degrees and sat and val run from 0 to 255. The hue picks one of six 60°
		/// sectors, and the fraction within that sector blends the rising or falling channel. For
		/// example, hue 90 with sat 255 and val 255 gives sector 1.5, so index 1 and fraction 0.5.
		/// That makes decreasing 0.5 and preliminary 0, and case 1 returns RGB (127, 255, 0).
		/// </summary>
		public static Color HsvToColor(int hue, int sat, int val) {
			double saturation, value, sector, fraction, preliminary, increasing, decreasing;
			int index;
			Color color = new Color();
			saturation = sat / 255.0;
			value = val / 255.0;
			sector = hue / 60.0;
			index = Convert.ToInt32(Math.Floor(sector));
			fraction = sector - index;
			// Only one wrap is applied, so hues from 360 to 419 map back to sectors 0 to 5.
			if (index > 5) {
				index = index - 6;
			}
			preliminary = (1 - saturation) * value;
			decreasing = (1 - fraction * saturation) * value;
			increasing = (1 - (1 - fraction) * saturation) * value;
			// A hue of 420 or more, or a negative hue, leaves index outside 0 to 5. No case then
			// matches, and the default Color created above is returned.
			switch (index) {
				 case 0:
					 color = Color.FromArgb((int) (value * 255.0), (int) (increasing * 255.0), (int) (preliminary * 255.0));
					 break;
				case 1:
					 color = Color.FromArgb((int) (decreasing * 255.0), (int) (value * 255.0), (int) (preliminary * 255.0));
					 break;
				case 2:
					 color = Color.FromArgb((int) (preliminary * 255.0), (int) (value * 255.0), (int) (increasing * 255.0));
					 break;
				case 3:
					 color = Color.FromArgb((int) (preliminary * 255.0), (int) (decreasing * 255.0), (int) (value * 255.0));
					 break;
				case 4:
					 color = Color.FromArgb((int) (increasing * 255.0), (int) (preliminary * 255.0), (int) (value * 255.0));
					 break;
				 case 5:
					 color = Color.FromArgb((int) (value * 255.0), (int) (preliminary * 255.0), (int) (decreasing * 255.0));
					 break;
			 }
			 return color;
		 }
		 #endregion public static Color HsvToColor(int hue, int sat, int val)

		#region public static void AppendTextElement(XmlDocument doc, XmlElement elem, string Name, string Value) {
		/// <summary>
		/// Appends a child element holding the given text to the given element 
		/// </summary>
		/// <param name="doc">pointer to the document element</param>
		/// <param name="elem">pointer to the document's current element.</param>
		/// <param name="Name">Element Name</param>
		/// <param name="Value">Element Text</param>
		public static void AppendTextElement(XmlDocument doc,XmlElement elem,string Name,
						  string Value ) {
			XmlText element;
			XmlElement xmlelem;

			// Both nodes are created by doc so that they belong to the same document as elem,
			// because XmlNode.AppendChild rejects nodes from another document.
			element = doc.CreateTextNode(Value);
			xmlelem = doc.CreateElement(Name);
			xmlelem.AppendChild(element);
			elem.AppendChild(xmlelem);

		}
		#endregion public static void AppendTextElement(XmlDocument doc, XmlElement elem, string Name, string Value)

		#region public static bool TryParseDateRange(string strDate, string[] Formatting, ref DateTime dtDate, ref DateTime Ref) {
		/// <summary>
		/// The string must match one of the formats exactly under the invariant culture. With
		/// NoCurrentDateDefault, a time-only string gets the calendar's first day
		/// (DateTime.MinValue's date), which is what the check against day two detects. Such a time
		/// is moved onto Ref's calendar day, or onto the next day when it is one hour or more
		/// before Ref's time of day. For example, with Ref at 12:00, 11:30 stays on Ref's day,
		/// while 10:00 gives a TimeDiff of minus (N days + 1 hour); Days is -N, so N+1 days are
		/// added, landing on the day after Ref. Input that carries a date is returned as parsed.
		/// </summary>
		public static bool TryParseDateRange(string strDate,  string[] Formatting, ref DateTime dtDate, ref DateTime Ref) {if (DateTime.TryParseExact(strDate,  Formatting,   CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault, out dtDate)) {if (dtDate < new DateTime(1, 1, 2)) {TimeSpan TimeBoost = new TimeSpan(1, 0, 0);TimeSpan TimeDiff = dtDate - Ref + TimeBoost;
					if (TimeDiff < TimeSpan.Zero) {
						dtDate = dtDate.AddDays(1 - TimeDiff.Days);
					}
				}
				return true;
			}
			return false;
		}
		#endregion public static bool TryParseDateRange(string strDate, string[] Formatting, ref DateTime dtDate, ref DateTime Ref)

		#region public static string[] SplitCsvLine( string strToSplit )
		/// <summary>
		/// This breaks a comma delimited string into pieces
		/// Removes the quotation marks.
		/// Only breaks on commas that are not inside quotes
		/// </summary>
		/// <param name="strToSplit">String to be split</param>
		public static string[] SplitCsvLine( string strToSplit ) {
			// The comma matches only when the rest of the line holds an even number of quote
			// characters, so commas inside a quoted field are kept. For example, a,"b,c",d splits
			// into a, "b,c" and d.
			string pattern = ",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))";
			string[] results;
			// Any exception from Regex.Split, such as a null input, makes the method return null
			// instead of an array.
			try {
				results = Regex.Split( strToSplit, pattern );
			} catch (Exception) {
				return null;
			}
			for ( int i = 0; i < results.Length; ++i ) {
				string st;
				st = results[i];
              // Only a field that both starts and ends with a quote loses them; any quotes inside
              // the field are left unchanged.
              if ( st.StartsWith( "\"" ) && st.EndsWith( "\"" ) ) {
                  results[i] = st.Substring(1, st.Length-2);
              }
			}
			return results;
		}
		#endregion public static string[] SplitCsvLine( string strToSplit )

		#region public static Color PaletteColor(int ic) {
		public static Color PaletteColor(int ic) {
			string[] colors = new string[] {"#E41A1C", "#0000FF", 
														  "#00FF00", "#FFA500", "#E7298A", "#000080", "#00FFFF", 
														  "#008000", "#999999", "#800080", "#008080", "#000000",
														  "#FF4500", "#FFFF00", "#4DAF4A", "#800000", "#A65628",
														  "#F781BF", "#1B9E77", "#808000", "#377EB8"};
			Color clr = new Color();
			string str;

			// This is ic modulo the 21 entries, using integer division. For example, ic 23 gives
			// 23 - 1*21 = 2, the third entry. The array index is only valid when ic is zero or
			// more.
			str = colors[ic - (ic / 21) * 21];

			// Each entry has the form #RRGGBB, so characters 1–2, 3–4 and 5–6 are read as
			// hexadecimal red, green and blue.
			clr = Color.FromArgb( Convert.ToInt32(str.Substring(1,2),16), 
										Convert.ToInt32(str.Substring(3,2),16), 
										Convert.ToInt32(str.Substring(5,2),16) );
			return clr;
		}
		#endregion public static Color PaletteColor(int ic)

		#region public static void RotateAnglesVector(DoubleVector Inc, DoubleVector Azi, DoubleVector Grade, DoubleVector Azi_out, DoubleVector J) {
		public static void RotateAnglesVector(DoubleVector Inc, DoubleVector Azi, DoubleVector Grade, DoubleVector Azi_out, DoubleVector J) {
			int i = 0;
			double az_out = 0, inc_out = 0, jj = 0;
			foreach (double inc in Inc) {
				// With alpha and beta both zero, the tilt in RotateAngles is the identity (p = 1,
				// a = 2), so the call only turns the pair (Azi[i], Grade[i]) by inc degrees in the
				// plane. RotateAngles' X output goes to Azi_out and its Y output to J; the Z
				// output is dropped. Azi and Grade need at least as many entries as Inc.
				RotateAngles(0.0, 0.0, inc, Azi[i], Grade[i],0.0, true, ref az_out, ref inc_out, ref jj);
				if (Azi_out != null) {
					Azi_out[i] = az_out;
				}
				if (J != null) {
					J[i] = inc_out;
				}
				i++;
			}
		}
		#endregion public static void RotateAnglesVector(DoubleVector Inc, DoubleVector Azi, DoubleVector Grade, DoubleVector Azi_out, DoubleVector J) {

		#region public static string FormatDouble(double value, string formatting) {
		public static string FormatDouble(double value, string formatting) {
			// NaN becomes an empty string, and ParseDouble turns text it cannot parse back into
			// NaN. Both methods use the current culture.
			if (Double.IsNaN(value)) {
				return "";
			} else {
				return value.ToString(formatting);
			} 
		}
		#endregion public static string FormatDouble(double value, string formatting) {
	
		#region public static double ParseDouble(string str) {
		public static double ParseDouble(string str) {
			double dbl;

			if (!Double.TryParse(str, out dbl)) {
				dbl = Double.NaN;
			}
			return dbl;
		}
		#endregion public static double ParseDouble(string str) {

		#region public static void RotateMatrix(double Alpha_Deg, double Beta_Deg, double Declination_Deg, bool Right, DoubleMatrix Out_Vec) {
		public static void RotateMatrix(double Alpha_Deg, double Beta_Deg, double Declination_Deg, bool Right, DoubleMatrix Out_Vec) {
			if (Out_Vec != null) {
				double X = 0, Y = 0, Z = 0;
				int i;
				DoubleMatrix In_Vec;
				In_Vec = DoubleMatrix.Identity(3);
				i = 0;
				do {
					// Each column of the identity (the unit vectors x, y and z) is rotated, so
					// column i of Out_Vec is the image of axis i. The ref outputs are passed as Y,
					// X, Z and then written back in the same swapped order, so row 0 still holds
					// RotateAngles' X output. Out_Vec must be at least 3×3.
					RotateAngles(Alpha_Deg, Beta_Deg, Declination_Deg, In_Vec[0, i], In_Vec[1, i],
													 In_Vec[2, i], Right, ref Y, ref X, ref Z);
					Out_Vec[0, i] = Y;
					Out_Vec[1, i] = X;
					Out_Vec[2, i] = Z;
					i++;
				} while (i < 3);
			}
		}
		#endregion public static void RotateMatrix(double Alpha_Deg, double Beta_Deg, double Declination_Deg, bool Right, DoubleMatrix Out_Vec)

		#region public static void RotateAngles(double Alpha_Deg, double Beta_Deg, double Declination_Deg, double Vec_X, double Vec_Y, double Vec_Z, bool Right, ref double X, ref double Y, ref double Z) {
		public static void RotateAngles(double Alpha_Deg, double Beta_Deg, double Declination_Deg, double Vec_X, double Vec_Y, double Vec_Z, bool Right, ref double X, ref double Y, ref double Z) {
			double Decl_Rad, Alpha_Rad, s_alpha, c_alpha, s_decl, c_decl, cc_alpha, p, a;
			double Vec_X_Pr = 0, Vec_Y_Pr = 0;
			double X_Tmp, Y_Tmp;
			Decl_Rad = Declination_Deg * Math.PI / 180.0;
			s_decl = Math.Sin(Decl_Rad);
			c_decl = Math.Cos(Decl_Rad);
			// The same turn about z, (x, y) → (x·cos + y·sin, y·cos − x·sin), is applied before
			// the tilt when Right is false and after it when Right is true. For example, with a
			// declination of 90°, no tilt and Right true, (1, 0, 0) becomes (0, −1, 0).
			if (Right)
			{
				Vec_X_Pr = Vec_X;
				Vec_Y_Pr = Vec_Y;
			}
			else
			{
				Vec_X_Pr = c_decl * Vec_X + s_decl * Vec_Y;
				Vec_Y_Pr = c_decl * Vec_Y - s_decl * Vec_X;
			}
			Alpha_Rad = Alpha_Deg * Math.PI / 180.0;
			s_alpha = Math.Sin(Alpha_Rad);
			// c_alpha and s_alpha hold −sin(beta) and sin(alpha), and p is the remaining z
			// component: c² + s² + p² = sin²α + cos²α = 1. The inputs must keep sin²α + sin²β ≤ 1,
			// otherwise the square root gives NaN and so does every output. Because p is zero or
			// more, a is at least 1, so the divisions below never divide by zero.
			c_alpha = -Math.Sin(Beta_Deg * Math.PI / 180.0);
			cc_alpha = 1.0 - Math.Pow(s_alpha, 2.0);
			p = Math.Sqrt(cc_alpha-Math.Pow(c_alpha,2.0));
			a = p + 1.0;
			// This branch is the rotation that carries the z axis straight onto the unit vector
			// (−c_alpha, −s_alpha, p); the first two rows are its Rodrigues form with the divisor
			// 1 + p. When cos(alpha) is negative, the else branch instead sends z to (c_alpha,
			// −s_alpha, −p). Its sign flips on one row and one column cancel, so the determinant
			// stays +1.
			if (Math.Cos(Alpha_Rad) >= 0.0)
			{
				X_Tmp = (1.0 - Math.Pow(c_alpha, 2.0) / a) * Vec_X_Pr - c_alpha * Vec_Y_Pr * s_alpha / a - c_alpha * Vec_Z;
				Y_Tmp = (1.0 - Math.Pow(s_alpha, 2.0) / a) * Vec_Y_Pr - s_alpha * Vec_X_Pr * c_alpha / a - s_alpha * Vec_Z;
				Z = s_alpha * Vec_Y_Pr + c_alpha * Vec_X_Pr + p * Vec_Z;
			}
			else
			{
				X_Tmp = (1.0 - Math.Pow(c_alpha, 2.0) / a) * Vec_X_Pr - c_alpha * Vec_Y_Pr * s_alpha / a + c_alpha * Vec_Z;
				Y_Tmp = (Math.Pow(s_alpha, 2.0) / a - 1.0) * Vec_Y_Pr + s_alpha * Vec_X_Pr * c_alpha / a - s_alpha * Vec_Z;
				Z = s_alpha * Vec_Y_Pr + c_alpha * Vec_X_Pr - p * Vec_Z;
			}
			if (Right)
			{
				X = X_Tmp * c_decl + Y_Tmp * s_decl;
				Y = Y_Tmp * c_decl - X_Tmp * s_decl;
			}
			else
			{
				X = X_Tmp;
				Y = Y_Tmp;
			}

		}
		#endregion public static void RotateAngles(double Alpha_Deg, double Beta_Deg, double Declination_Deg, double Vec_X, double Vec_Y, double Vec_Z, bool Right, ref double X, ref double Y, ref double Z)

		#region public static void TransformVectors(DoubleVector Inc, DoubleVector Azi, double Vec_X, double Vec_Y, double Vec_Z, DoubleVector X, DoubleVector Y, DoubleVector Out_Vec) {
		public static void TransformVectors(DoubleVector Inc, DoubleVector Azi, double Vec_X, double Vec_Y, double Vec_Z, DoubleVector X, DoubleVector Y, DoubleVector Out_Vec) {
			int i = 0;
			double x = 0, y = 0, jj = 0;
			foreach (double inc in Inc) {
				// Inc and Azi serve as alpha and beta, and the declination is zero, so passing
				// true for Right changes nothing. The same vector is tilted once for each index of
				// Inc, and Azi needs at least that many entries.
				RotateAngles(inc, Azi[i], 0.0, Vec_X, Vec_Y, Vec_Z, true, ref x, ref y, ref jj);
				if (X != null) {
					X[i] = x;
				}
				if (Y != null) {
					Y[i] = y;
				}
				if (Out_Vec != null) {
					Out_Vec[i] = jj;
				}
				i++;
			}
		}
		#endregion public static void TransformVectors(DoubleVector Inc, DoubleVector Azi, double Vec_X, double Vec_Y, double Vec_Z, DoubleVector X, DoubleVector Y, DoubleVector Out_Vec) {

		#region public static void RotatePointVectors(DoubleVector Inc, DoubleVector Azi, double Declination, DoubleVector Vec_X, DoubleVector Vec_Y, DoubleVector Vec_Z, bool Right, DoubleVector X_Out, DoubleVector Y_Out, DoubleVector Z_Out) {
		public static void RotatePointVectors(DoubleVector Inc, DoubleVector Azi, double Declination, DoubleVector Vec_X, DoubleVector Vec_Y, DoubleVector Vec_Z, bool Right, DoubleVector X_Out, DoubleVector Y_Out, DoubleVector Z_Out) {
			int i = 0;
			double x = 0, y = 0, z = 0;
			// The loop length comes from Vec_X, so Inc, Azi, Vec_Y and Vec_Z must be at least that
			// long. Each point uses its own angles but shares one declination.
			while (i < Vec_X.Length) {
				RotateAngles(Inc[i], Azi[i], Declination, Vec_X[i], Vec_Y[i], Vec_Z[i], Right, ref x, ref y, ref z);
				if (X_Out != null) {
					X_Out[i] = x;
				}
				if (Y_Out != null) {
					Y_Out[i] = y;
				}
				if (Z_Out != null) {
					Z_Out[i] = z;
				}
				i++;
			}
		}
		#endregion public static void RotatePointVectors(DoubleVector Inc, DoubleVector Azi, double Declination, DoubleVector Vec_X, DoubleVector Vec_Y, DoubleVector Vec_Z, bool Right, DoubleVector X_Out, DoubleVector Y_Out, DoubleVector Z_Out) {

		#region public static void RotateVectorsFixedAngles(double Inc, double Azi, double Declination, DoubleVector Vec_X, DoubleVector Vec_Y, DoubleVector Vec_Z, bool Right, DoubleVector X_Out, DoubleVector Y_Out, DoubleVector Z_Out) {
		public static void RotateVectorsFixedAngles(double Inc, double Azi, double Declination, DoubleVector Vec_X, DoubleVector Vec_Y, DoubleVector Vec_Z, bool Right, DoubleVector X_Out, DoubleVector Y_Out, DoubleVector Z_Out) {
			int i = 0;
			double x = 0, y = 0, z = 0;
			while (i < Vec_X.Length) {
				RotateAngles(Inc, Azi, Declination, Vec_X[i], Vec_Y[i], Vec_Z[i], Right, ref x, ref y, ref z);
				// Unlike the other wrappers, these outputs are written without null checks, so all
				// three output vectors must be supplied and be at least as long as Vec_X.
				X_Out[i] = x;
				Y_Out[i] = y;
				Z_Out[i] = z;
				i++;
			}
		}
		#endregion public static void RotateVectorsFixedAngles(double Inc, double Azi, double Declination, DoubleVector Vec_X, DoubleVector Vec_Y, DoubleVector Vec_Z, bool Right, DoubleVector X_Out, DoubleVector Y_Out, DoubleVector Z_Out) {

		#region public static void RotateVectorsByFixedAngles(DoubleVector Inc, DoubleVector Azi, DoubleVector Grade, double Vec_X, double Vec_Y, double Vec_Z, bool Right, DoubleVector X_Out, DoubleVector Y_Out, DoubleVector Z_Out) {
		public static void RotateVectorsByFixedAngles(DoubleVector Inc, DoubleVector Azi, DoubleVector Grade, double Vec_X, double Vec_Y, double Vec_Z, bool Right, DoubleVector X_Out, DoubleVector Y_Out, DoubleVector Z_Out) {
			int i = 0;
			double x = 0, y = 0, jj = 0;
			foreach (double inc in Inc) {
				// Grade[i] is passed as the declination, so each index tilts the single fixed
				// vector by Inc[i] and Azi[i] and then turns it by Grade[i].
				RotateAngles(inc, Azi[i], Grade[i], Vec_X, Vec_Y, Vec_Z, Right, ref x, ref y, ref jj);
				if (X_Out != null) {
					X_Out[i] = x;
				}
				if (Y_Out != null) {
					Y_Out[i] = y;
				}
				if (Z_Out != null) {
					Z_Out[i] = jj;
				}
				i++;
			}
		}
		#endregion public static void RotateVectorsByFixedAngles(DoubleVector Inc, DoubleVector Azi, DoubleVector Grade, double Vec_X, double Vec_Y, double Vec_Z, bool Right, DoubleVector X_Out, DoubleVector Y_Out, DoubleVector Z_Out) {

		#region public static void RotateVectorSet(DoubleVector Inc, DoubleVector Azi, DoubleVector Grade, DoubleVector Vec_X, DoubleVector Vec_Y, DoubleVector Vec_Z, bool Right, DoubleVector X_Out, DoubleVector Y_Out, DoubleVector Z_Out) {
		public static void RotateVectorSet(DoubleVector Inc, DoubleVector Azi, DoubleVector Grade, DoubleVector Vec_X, DoubleVector Vec_Y, DoubleVector Vec_Z, bool Right, DoubleVector X_Out, DoubleVector Y_Out, DoubleVector Z_Out) {
			int i = 0;
			double x = 0, y = 0, jj = 0;
			while (i < Vec_X.Length) {
				// Every input is indexed per point, with Grade[i] used as the declination, and the
				// loop length comes from Vec_X.
				RotateAngles(Inc[i], Azi[i], Grade[i], Vec_X[i], Vec_Y[i], Vec_Z[i], Right, ref x, ref y, ref jj);
				if (X_Out != null) {
					X_Out[i] = x;
				}
				if (Y_Out != null) {
					Y_Out[i] = y;
				}
				if (Z_Out != null) {
					Z_Out[i] = jj;
				}
				i++;
			}
		}
		#endregion public static void RotateVectorSet(DoubleVector Inc, DoubleVector Azi, DoubleVector Grade, DoubleVector Vec_X, DoubleVector Vec_Y, DoubleVector Vec_Z, bool Right, DoubleVector X_Out, DoubleVector Y_Out, DoubleVector Z_Out) {

		#region public static void ExtractEulerAngles(DoubleMatrix Mat, bool Right, ref double Inc, ref double Azi, ref double Grade) {
		public static void ExtractEulerAngles(DoubleMatrix Mat, bool Right, ref double Inc, ref double Azi, ref double Grade) {
			if (Mat != null) {
				double nn, mm, ll, a, b, c, d, s, l, m, n, och, chk, ch, cs;
				if (Right) {
					// With Right true, the bottom row is read, which the declination turn in
					// RotateAngles leaves unchanged. With Right false, the right-hand column is
					// read instead.
					Azi = System.Math.Asin(Mat[2,0]) * 180/Math.PI;
					Inc = System.Math.Asin(Mat[2,1]) * -180/Math.PI;
					// s is zero when both bottom-row entries are zero, that is with no tilt; ll and
					// mm are then read from the declination turn in the top-left block.
					s = System.Math.Pow(Mat[2,1],2) + System.Math.Pow(Mat[2,0],2);
					if (Mat[2,2] >= 0)
					{
						c = -(Mat[0,2] * Mat[2,0]);
						ll = (c - Mat[1,2] * Mat[2,1])/s;
						d = Mat[1,2] * Mat[2,0];
						mm = (d - Mat[2,1] * Mat[0,2])/s;

						if (s == 0)
						{
							ll = Mat[0,0];
							mm = Mat[0,1];
						}
					}
					else
					{
						// A negative Mat[2,2] means the z axis points downward, so Inc is
						// reflected to 180 − Inc and wrapped into the range −180 to 180. For
						// example, an Inc of −30 gives 210, then 390, and then 390 − 360 − 180 =
						// −150.
						nn = 180-Inc;
						Inc = nn;
						och = nn + 180;
						Inc = och - System.Math.Truncate(och/360)*360 -180;
						b = Mat[0,2] * Mat[2,0];
						ll = (b - Mat[1,2] * Mat[2,1])/s;
						a = -(Mat[1,2] * Mat[2,0]);
						mm = (a - Mat[2,1] * Mat[0,2]) /s;
					}

				}
				else
				{
					Azi = System.Math.Asin(Mat[0,2]) * -180/Math.PI;
					Inc = System.Math.Asin(Mat[1,2]) * 180/Math.PI;
					l = System.Math.Pow(Mat[1,2],2) + System.Math.Pow(Mat[0,2],2);
					if (Mat[2,2] >= 0)
					{
						n = -(Mat[0,2] * Mat[2,0]);
						ll = (n - Mat[1,2] * Mat[2,1])/l;
						m = Mat[1,2] * Mat[2,0];
						mm = (m - Mat[0,2] * Mat[2,1])/l;
						// With no tilt l is zero, as s is above.
						if (l == 0)
						{
							ll = Mat[0,0];
							mm = Mat[0,1];
						}
					}
					else
					{
						nn = 180-Inc;
						Inc = nn;
						chk = nn + 180;
						Inc = chk - System.Math.Truncate(chk/360)*360 -180;
						ch = Mat[0,2] * Mat[2,0];
						ll = (ch - Mat[1,2] * Mat[2,1])/l;
						cs = Mat[0,2] * Mat[2,1];
						mm = (cs + Mat[1,2] * Mat[2,0]) /l;
					}

				}
				// The sign is negated, so Grade is the negative of the angle of the (ll, mm)
				// direction, in degrees.
				Grade = System.Math.Atan2(mm, ll) * -180/Math.PI;
			}
		}
		#endregion public static void ExtractEulerAngles(DoubleMatrix Mat, bool Right, ref double Inc, ref double Azi, ref double Grade) {

		#region public static double Modulus(double Num, double Base) {
		public static double Modulus(double Num, double Base) {
		
			if (Base == 0) {
				return Double.NaN;
			} else {
				// The result keeps the sign of Num because the quotient is truncated toward zero.
				// For example, Modulus(−370, 360) = −370 + 360 = −10.
				return Num-Math.Truncate(Num/Base)*Base;
			}
		}
		#endregion public static double Modulus(double Num, double Base) 
	}
