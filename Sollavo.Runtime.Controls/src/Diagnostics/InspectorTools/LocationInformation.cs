namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools;

/// <summary>
/// Used to retrieve the Form/Sheet/Address/Milliseconds of a location
/// </summary>
public class LocationInformation
{
    /// <summary>
    /// The string properties start out null until a caller assigns them.
    /// </summary>
    public string FormName { get; set; }

    public int Instance { get; set; }

    public string SheetName { get; set; }

    public string Address { get; set; }

    public long Milliseconds { get; set; }

    public double Percent { get; set; }

}
