using Sollavo.Core.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Values;

/// <summary>
/// Carries one lookup from an expression to the host. Value starts as a numeric zero and Handled as
/// false, so an unanswered request reads as zero and not handled.
/// </summary>
public class ApplicationDataRequest
{
    public ApplicationDataRequest(string requestType, string name, IUniformId context)
    {
        Context = context;
        RequestType = requestType;
        Name = name;
        Value = RuntimeValue.Create(0);
        Handled = false;
    }

    public RuntimeValue Value;

    public string? RequestType { get; }

    /// <summary>
    /// The actual name of the requested calc or table
    /// </summary>
    public string? Name { get; }

    /// <summary>
    /// Specifies the context of what is calling the Iviews
    /// </summary>
    public IUniformId Context { get; }

    /// <summary>
    /// Calc:  In this use, all we Viewscript is trying to get is a value that will be return for use in an equation
    ///       i.e. Result = CalcShadow("otherCalculation") 
    /// 
    /// Table: This is used When Otherview table is Triggering the loading of another view whether stanadlone or MV. 
    ///        Mapped Tables/Views require that the source data be mapped into the follower table before we can use it. 
    /// 
    /// </summary>
    public bool Handled;


    public void SetPrecedent(string? name)
    {
        PrecedentName = name;
    }

    /// <summary>
    /// True only once SetPrecedent was given a non-empty name; null or empty clears the
    /// requirement.
    /// </summary>
    public bool IsPrecedentRequired => !string.IsNullOrEmpty(PrecedentName);

    public string? PrecedentName { get; private set; }
}
