using System;
using System.Windows;

namespace ELDETEC.Integrations.ResearchAndLearning.Windows
{
    #region IResearchLinkPresenter

    /// <summary>
    /// Opens research links
    /// </summary>
    public interface IResearchLinkPresenter
    {
        /// <summary>
        /// Returns nothing, so callers get no result about how the link was opened.
        /// </summary>
        void Launch(Uri url);
    }
    #endregion

    #region IResearchViewModelFactory

    /// <summary>
    /// Instantiates research view models
    /// </summary>
    public interface IResearchViewModelFactory
    {
        ResearchAndLearningViewModel Create();
    }
    #endregion
}
