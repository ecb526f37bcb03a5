/*
 * Describes a disposable tax view model with a display name and order, a nickname, a data template
 * name and a help topic, plus commit and update calls.
 */
namespace Sollavo.IntelliForms.BaseModels.Interfaces.Forms
{
    using System;

    public interface IIfTaxViewViewModel : IDisposable
    {
        string DisplayName { get; }
        double DisplayOrder { get; }

        string NickName { get; set; }

        string DataTemplateResourceName { get; }

        string HelpTopicId { get; }

        bool CommitChanges();

        void Update();
    }
}
