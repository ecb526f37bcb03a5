namespace Sollavo.UI.Wpf
{
    using System;
    using System.Windows;

    /// <summary>
    /// This defines a help action for the given element that may change the help keyword.
    /// </summary>
    /// <param name="sender">The element the help was requested for.</param>
    /// <param name="keyword">The help keyword, which may be changed.</param>
    /// <returns>An object that ends the action when disposed.</returns>
    public delegate IDisposable LogHelpActionDelegate(DependencyObject sender, ref string keyword);
}
