using System;

namespace Sollavo.Core.Data
{
    /// <summary>
    /// Change notifications of a database, by document id, id prefix or index name.
    /// </summary>
    public interface IDatabaseChanges
    {
        bool Connected { get; }
        event EventHandler ConnectionStatusChanged;

        IObservable<IndexChangeNotification> ForIndex(string indexName);
        IObservable<DocumentChangeNotification> ForDocument(string docId);
        IObservable<DocumentChangeNotification> ForDocumentsStartingWith(string docIdPrefix);
        IObservable<IndexChangeNotification> ForAllIndexes();
        IObservable<DocumentChangeNotification> ForAllDocuments();
    }
}
