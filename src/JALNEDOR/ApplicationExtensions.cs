/*
 * Compares dotted numeric version strings part by part and returns 1, -1 or 0; any part that fails
 * to parse returns -2. A null or empty string sorts before any non-empty one.
 */
using System;

namespace JALNEDOR
{	public static class ApplicationExtensions
	{
		public static int CompareVersion(string target, string compare)
		{
			try
			{
				var t = string.IsNullOrEmpty(target);
				var c = string.IsNullOrEmpty(compare);
				if (t && false.Equals(c))
				{
					return -1;
				}
				if (false.Equals(t) && c)
				{
					return 1; 
				}
				if (t && c)
				{
					return 0;
				}
				var aa = target.Split('.');
				var bb = compare.Split('.');
				var la = aa.Length;
				var lb = bb.Length;
				var l = la > lb ? lb : la;
				for (int i = 0; i < l; ++i)
				{
					var a = int.Parse(aa[i]);
					var b = int.Parse(bb[i]);
					if (a > b)
					{
						return 1;
					}
					if (a < b)
					{
						return -1;
					}
				}
				// The shared leading parts are equal here, so the string with more parts counts as
				// greater; for example "1.2.0" against "1.2" gives 1.
				if (la == lb)
				{
					return 0;
				}
				if (la > lb)
				{
					return 1;
				}
				return -1;
			}
			catch
			{
				return -2;
			}
		}
	}
}
