/*
 * Holds a three-part version number, built from integers or parsed from a dotted string with
 * Int32.Parse, which throws on non-numeric parts.
 */
using System;

public class Version
{
    public int Major { get; set; }
    public int Minor { get; set; }
    public int Build { get; set; }

    public Version(int _major, int _minor, int _build) { Major = _major; Minor = _minor; Build = _build; }
    public Version(string _version) 
    { 
        string[] ver = _version.Split('.');
        // Defaults fill missing parts: "2.3" becomes 2.3.1, and parts after the third are ignored.
        Major = 1;
        Minor = 0;
        Build = 1;
  
		if (ver.Length == 1) {
			Major = Int32.Parse(ver [0]);
		} else if (ver.Length == 2) {
            Major = Int32.Parse(ver[0]);
            Minor = Int32.Parse(ver[1]);
		} else if (ver.Length > 2) {
            Major = Int32.Parse(ver[0]);
            Minor = Int32.Parse(ver[1]);
            Build = Int32.Parse(ver[2]);
        }
    }

    public override string ToString()
    {
        // Build is zero-padded to five digits, so 1.0.596 prints as 1.0.00596.
        return String.Format("{0}.{1}.{2}", Major, Minor, Build.ToString("D5"));
    }
}
