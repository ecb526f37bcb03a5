/*
 * Dialog view model for a field override prompt; its flags are fixed in the constructor and
 * determine both the default action and the title.
 */
using System;
using Sollavo.IntelliForms.BaseModels.Properties;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
  public class OverrideConfirmationViewModel : StandardDialogViewModel<OverrideConfirmationResult>
  {
    public OverrideConfirmationViewModel(bool hasJumps, bool canOverride)
    {
      HasJumps = hasJumps;
      NoJumps = !hasJumps;
      CanOverride = canOverride;
      // DefaultAction is JumpTo when jumps exist, otherwise Override when overriding is allowed,
      // otherwise Cancel.
      if (HasJumps)
        DefaultAction = OverrideConfirmationResult.JumpTo;
      else
        if (CanOverride)
          DefaultAction = OverrideConfirmationResult.Override;
        else
          DefaultAction = OverrideConfirmationResult.Cancel;
    }

    [CanBeLocalized]
    public String Title
    {
      get
      {
        // Without CanOverride the title is Locked Field whatever HasJumps is; with it, jumps give
        // Calculated Field and no jumps give Override Field.
        if (CanOverride)
          if (HasJumps)
            return "Calculated Field";
          else
            return "Override Field";
        else
          return "Locked Field";
      }
    }
    public bool CanOverride { get; private set; }
    public bool HasJumps { get; private set; }
    /// <summary>
    /// Always the inverse of HasJumps, set once alongside it.
    /// </summary>
    public bool NoJumps { get; private set; }
    /// <summary>
    /// DontShowAgain and DontShowAgainVisible are the only flags settable after construction.
    /// </summary>
    public bool DontShowAgain { get; set; }
    public OverrideConfirmationResult DefaultAction { get; private set; }
    public bool DontShowAgainVisible { get; set; }
  }
}
