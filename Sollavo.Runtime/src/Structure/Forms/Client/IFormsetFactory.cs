using System;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Client
{
  /// <summary>
  /// Used to create a client formset.
  /// </summary>
  public interface IFormsetFactory : IFormsetPreCalculateInterceptor
  {
    /// <summary>
    /// Instantiates a formset using that formset's new formset data path.
    /// </summary>
    IFormset Create(FormsetFactoryCreateFlags createdEventFlags = FormsetFactoryCreateFlags.None);

    /// <summary>
    /// Instantiates a formset using that formset's provided formset data path.
    /// </summary>
    /// <param name="data">Formset data to use, or null for a new formset.</param>
    /// <param name="createdEventFlags">Specify any flags related to the event raised when the formset is created.</param>
    IFormset Create(FormsetId id, IFormsetData data = null, FormsetFactoryCreateFlags createdEventFlags = FormsetFactoryCreateFlags.None);

    /// <summary>
    /// This event gets fired after a new formset is created and ready for interaction.
    /// </summary>
    IObservable<IFormset> Created { get; }

    /// <summary>
    /// Resolves the master name for a given formset.
    /// </summary>
    FormMasterId GetFormMasterIdByName(string formName);

    /// <summary>
    /// Use this method to add or ensure that all default forms exist in a newly created formset.
    /// Default forms are annotated with '_DEFAULT' at the end of the form master name.
    /// </summary>
    void AddDefaultForms(IFormset formset);
  }
}
