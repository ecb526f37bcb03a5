using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Notes
{
    /// <summary>
    /// Links one note to several cell ids; AlternateIds holds string forms that are not IUniformId.
    /// </summary>
    public interface IFormNote
    {
        IEnumerable<IUniformId> Ids { get; }

        IEnumerable<string> AlternateIds { get; }

        void Add(IUniformId id);

        void Remove(IUniformId id);

        /// <summary>
        /// Use when a cell id is renamed so the note keeps its link without a Remove and Add pair.
        /// </summary>
        void ChangeId(IUniformId oldId, IUniformId newId);
    }

    /// <summary>
    /// This interface is the notes system interface that allows client code to use any metadata implementation they wish.
    /// </summary>
    public interface INote
    {
        /// <summary>
        /// For notes that contain attachments this event notifies any interested parties that at some 
        /// point in the future the collection returned from WorkingNote.Revisions is going to need to be
        /// manually fetched again. This is due to the lazy loading scheme and the ability of the activation
        /// system to create and update attachment data whenever it pleases. This event has been chosen to
        /// facilitate UI updating in response to changes made to the note currently being edited.
        /// </summary>
        event EventHandler RevisionsChanged;

        /// <summary>
        /// The form that contains the cell that this note is about.
        /// Uses UniformId thru a structural reference, it is a 
        /// lookup app. Means it is actually not a unique uniqueId, 
        /// but is for a cell.
        /// </summary>
        IUniformId ReferencedId { get; set; }

        /// <summary>
        /// The user that created this note
        /// </summary>
        string User { get; set; }

        /// <summary>
        /// Name and Group are free text; GetGroupName on INotesProvider produces values such as
        /// "Sys" or "F-#" that can be stored in Group.
        /// </summary>
        string Name { get; set; }

        string Group { get; set; }

        /// <summary>
        /// The note content in richtext, after deserialization. 
        /// </summary>
        byte[] Data { get; set; }

        /// <summary>
        /// The note content in plain text. 
        /// </summary>
        string PlainText { get; set; }

        /// <summary>
        /// From Note.IsPermanent in Pdb.
        /// </summary>
        bool IsPermanent { get; set; }

        /// <summary>
        /// From Note.NeedsReview in Pdb.
        /// </summary>
        bool NeedsReview { get; set; }

        /// <summary>
        /// For the concept instance this call never returns null, even if it has never been committed to the data source.
        /// This specifically means that working copy access to historical revisions is doable now.
        /// </summary>
        IEnumerable<INoteRevision> Revisions { get; }

        /// <summary>
        /// Save immediately
        /// </summary>
        void Save();
    }

    /// <summary>
    /// Access to note revisions
    /// </summary>
    public interface INoteRevision
    {
        /// <summary>
        /// When created
        /// </summary>
        DateTime Created { get; }

        /// <summary>
        /// Who created
        /// </summary>
        string User { get; }

        /// <summary>
        /// The note content in richtext.
        /// </summary>
        byte[] Data { get; }

        /// <summary>
        /// The note content in plain text.
        /// </summary>
        string PlainText { get; }

        /// <summary>
        /// Is this note permanent to fixed to the PDB Form Master record?
        /// </summary>
        bool IsPermanent { get; }

        /// <summary>
        /// USed when adding a new note
        /// </summary>
        bool NeedsReview { get; }
    }

    /// <summary>
    /// Interface to an object that retains notes information and can service requests for them.
    /// This interface is typically implemented by the host as the IProvider service to the Runtime.
    /// </summary>
    public interface INotesProvider
    {
        /// <summary>
        /// Returns the form agency level for the given note
        /// </summary>
        /// <param name="note"></param>
        /// <returns></returns>
        FormAgencyLevel GetFormAgencyLevel(INote note);

        /// <summary>
        /// Returns all notes.
        /// </summary>
        /// <returns></returns>
        IEnumerable<INote> GetAll();

        /// <summary>
        /// Use this to prevent implicit creation of a fake note record
        /// </summary>
        /// <param name="autoCreate"></param>
        /// <returns></returns>
        IEnumerable<INote> GetAll( bool autoCreate );

        /// <summary>
        /// Returns the note at the current location or null if one does not exist.
        /// </summary>
        /// <returns></returns>
        INote GetNoteAtCurrentLocation();

        /// <summary>
        /// Returns the human readable name of the notes data source. This should not typically be a file path because
        /// for some data sources this wouldn't make sense but it should clearly indicate where notes data is coming
        /// from. For some implementations this name will remain stable and for some it will change with each Form opening.
        /// </summary>
        /// <returns></returns>
        string GetSourceName();

        /// <summary>
        /// The given form will have its FormMasterId examined and based on that the group name will be returned.
        /// If the level of the form is sys the name "Sys" is returned. Otherwise it is "L-#", "S-#" or "F-#" depending
        /// on the agency, local, state or federal and the numeric part being the AgencyNumber directly out of the FormMasterId.
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        string GetGroupName(IForm form);

        /// <summary>
        /// Like the overload but provides the group name more directly
        /// </summary>
        /// <param name="formMasterId"></param>
        /// <returns></returns>
        string GetGroupName(FormMasterId formMasterId);

        /// <summary>
        /// Returns a human readable location for the given note. This will be along the lines of a 
        /// conventional file path but could be something completely different depending on the
        /// IProviderProvider that is in use.
        /// </summary>
        /// <param name="note"></param>
        /// <returns></returns>
        string GetLocation(INote note);

        /// <summary>
        /// Immediately saves the given notes
        /// </summary>
        /// <param name="notes"></param>
        void Save(IEnumerable<INote> notes);

        /// <summary>
        /// Immediately saves the given note.
        /// </summary>
        /// <param name="note"></param>
        void Save(INote note);

        /// <summary>
        /// Returns true if the given note has been created and committed but not saved yet
        /// i.e. it was just added
        /// </summary>
        /// <param name="note"></param>
        /// <returns></returns>
        bool IsNew(INote note);

        /// <summary>
        /// Immediately deletes the given note
        /// </summary>
        /// <param name="notes"></param>
        void Delete(IEnumerable<INote> notes);

        /// <summary>
        /// Immediately deletes the given note
        /// </summary>
        /// <param name="note"></param>
        void Delete(INote note);

        /// <summary>
        /// Deletes the current note
        /// </summary>
        void DeleteNoteAtCurrentLocation();

        /// <summary>
        /// Returns whether or not a note exists at the current form viewed on the screen.
        /// </summary>
        /// <returns></returns>
        bool HasNoteAtCurrentLocation();

        /// <summary>
        /// Returns true if the given note is active in the Runtime. This means that it is associated with an active cell in
        /// one of the Forms that are open.
        /// </summary>
        /// <param name="note"></param>
        /// <returns></returns>
        bool IsActive(INote note);

        /// <summary>
        /// Initializes the note.
        /// </summary>
        /// <param name="form"></param>
        /// <param name="cell"></param>
        /// <param name="note"></param>
        /// <param name="user"></param>
        void InitializeNewNote(IForm form, ICell cell, INote note, string user = "");

        /// <summary>
        /// Initializes the note.
        /// </summary>
        /// <param name="formMasterId"></param>
        /// <param name="cellUniformId"></param>
        /// <param name="note"></param>
        /// <param name="user"></param>
        void InitializeNewNote( FormMasterId formMasterId, IUniformId cellUniformId, INote note, string user = "" );
    }
}
