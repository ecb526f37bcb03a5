/*
 * Carries process queue entries between the API and the secProcessQueue business object.
 * Bind(secProcessQueue) is reached from the one-argument constructor and copies a loaded record
 * into the model. GetBusinessObject rebuilds a new record from the typed properties, trimming text
 * and removing tab characters. StartDateTime and Finished are non-nullable and always travel in
 * both directions; the other values move only when set. Most values have text companions for form
 * binding, and several of those can hold override text kept apart from the typed value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using SOLLAVO.Core;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security.BusinessObjects;
namespace SOLLAVO.Core.Security.Api.Models.secProcessQueues
{
    public class secProcessQueueModel : ModelBase
    {

        /// <summary>
        /// Fills the model from a loaded record through Bind(secProcessQueue), which also keeps the
        /// record in the base class.
        /// </summary>
        public secProcessQueueModel(secProcessQueue resultObj)
        {
            this.Bind(resultObj);
        }

        public secProcessQueueModel()
        {
        }

        /// <summary>
        /// Id is the text form of GuidsecProcessQueue. The setter leaves it null for null or empty
        /// text and throws if the value is not a valid Guid.
        /// </summary>
        public override string Id
        {
            get
            {
                return this.GuidsecProcessQueue.ToString();
            }
            set
            {
                this.GuidsecProcessQueue = string.IsNullOrEmpty(value) ? null : new Guid(value);
            }
        }

        /// <summary>
        /// Display text is Description, or an empty string when Description is null.
        /// </summary>
        public override string ToString()
        {
        
            if (this.Description != null)
                return this.Description.ToString();
            else
                return "";
        }

        [SystemProperty]
        public Guid? GuidsecProcessQueue{ get; set; }



        public Guid? CreatedBy{ get; set; }



        public Guid? UpdatedBy{ get; set; }



        public DateTime? CreatedDate{ get; set; }
         /// <summary>
         /// Date-only text in the current culture's short pattern; the setter ignores null or empty
         /// text and throws FormatException for text Convert.ToDateTime cannot parse.
         /// </summary>
         public string CreatedDateText{ get{ if(this.CreatedDate.HasValue)
                    return this.CreatedDate.Value.ToShortDateString();
                else return string.Empty
                    ;}set{ if(!string.IsNullOrEmpty(value))  this.CreatedDate = Convert.ToDateTime(value)
                    ;}}



        public DateTime? UpdatedDate{ get; set; }
         /// <summary>
         /// Uses the sortable "s" pattern, so the time is kept and the result does not depend on
         /// culture.
         /// </summary>
         public string UpdatedDateText{ get{ if(this.UpdatedDate.HasValue)
                    return this.UpdatedDate.Value.ToString("s");
                else return string.Empty
                    ;}set{ if(!string.IsNullOrEmpty(value))  this.UpdatedDate = Convert.ToDateTime(value)
                    ;}}



        public Guid? GuidCompany{ get; set; }
        /// <summary>
        /// Override for IsDeletedText; null or empty means the text comes from IsDeleted.
        /// </summary>
        public string _IsDeletedText = null;

        public bool? IsDeleted{ get; set; }
         /// <summary>
         /// Override first, then "True" or "False", then empty for a null IsDeleted; setting it
         /// never changes IsDeleted.
         /// </summary>
         public string IsDeletedText{ get { if (string.IsNullOrEmpty(this._IsDeletedText))  {
                        if (this.IsDeleted != null)
                            return this.IsDeleted.ToString();
                        else
                            return string.Empty;}
                        else { return this._IsDeletedText; }
                    } set {this._IsDeletedText = value;
                    } }

            /// <summary>
            /// Because the type is not nullable, StartDateTime always has a value,
            /// DateTime.MinValue until it is set.
            /// </summary>
            [Required()]


        public DateTime StartDateTime{ get; set; }
         /// <summary>
         /// There is no HasValue check, so the getter always returns a short date, including for an
         /// unset StartDateTime. The setter ignores null or empty text and otherwise parses with
         /// the current culture.
         /// </summary>
         public string StartDateTimeText{ get{
                    return this.StartDateTime.ToShortDateString();
                    }set{ if(!string.IsNullOrEmpty(value))  this.StartDateTime = Convert.ToDateTime(value)
                    ;}}



        public DateTime? EndDateTime{ get; set; }
         /// <summary>
         /// Empty when EndDateTime is null, else the date part only; the setter leaves EndDateTime
         /// unchanged for null or empty text.
         /// </summary>
         public string EndDateTimeText{ get{ if(this.EndDateTime.HasValue)
                    return this.EndDateTime.Value.ToShortDateString();
                else return string.Empty
                    ;}set{ if(!string.IsNullOrEmpty(value))  this.EndDateTime = Convert.ToDateTime(value)
                    ;}}



        public string Description{ get; set; }



        public string IdProcess{ get; set; }

        public int? PercentCompleted{ get; set; }
        /// <summary>
        /// Override for PercentCompletedText; when it is empty, the text comes from
        /// PercentCompleted.
        /// </summary>
        public string _PercentCompletedText = null;

         /// <summary>
         /// Example: PercentCompleted = 40 with no override reads "40". After PercentCompletedText
         /// = "done" it reads "done" and PercentCompleted is still 40.
         /// </summary>
         public string PercentCompletedText{ get { if (string.IsNullOrEmpty(this._PercentCompletedText))  {
                        if (this.PercentCompleted != null)
                            return this.PercentCompleted.ToString();
                        else
                            return string.Empty;}
                        else { return this._PercentCompletedText; }
                    } set {this._PercentCompletedText = value;
                    } }



        public string Title{ get; set; }

            /// <summary>
            /// Finished is a plain bool, false until it is set.
            /// </summary>
            [Required()]



        public bool Finished{ get; set; }
        public string _FinishedText = null;

         /// <summary>
         /// Without an override it returns "True" or "False" and never an empty string, since
         /// Finished cannot be null.
         /// </summary>
         public string FinishedText{ get { if (string.IsNullOrEmpty(this._FinishedText))  {
                            return this.Finished.ToString();
                        }
                        else { return this._FinishedText; }
                    } set {this._FinishedText = value;
                    } }



        public string TypeResult{ get; set; }



        public string ExtraValues{ get; set; }


        public bool? FinishedUI{ get; set; }
        public string _FinishedUIText = null;

         /// <summary>
         /// Override first, then FinishedUI as "True" or "False", then empty when FinishedUI is
         /// null.
         /// </summary>
         public string FinishedUIText{ get { if (string.IsNullOrEmpty(this._FinishedUIText))  {
                        if (this.FinishedUI != null)
                            return this.FinishedUI.ToString();
                        else
                            return string.Empty;}
                        else { return this._FinishedUIText; }
                    } set {this._FinishedUIText = value;
                    } }

        public int? Bytes{ get; set; }
        public string _BytesText = null;

         /// <summary>
         /// Override first, then Bytes as text, then empty; the setter does not touch Bytes.
         /// </summary>
         public string BytesText{ get { if (string.IsNullOrEmpty(this._BytesText))  {
                        if (this.Bytes != null)
                            return this.Bytes.ToString();
                        else
                            return string.Empty;}
                        else { return this._BytesText; }
                    } set {this._BytesText = value;
                    } }
        
                
        /// <summary>
        /// Copies all eighteen typed values from another model. The text override fields and the
        /// base class business object are left untouched.
        /// </summary>
        public void Bind(secProcessQueueModel model)
        {
            this.GuidsecProcessQueue = model.GuidsecProcessQueue;
            this.CreatedBy = model.CreatedBy;
            this.UpdatedBy = model.UpdatedBy;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
            this.GuidCompany = model.GuidCompany;
            this.IsDeleted = model.IsDeleted;
            this.StartDateTime = model.StartDateTime;
            this.EndDateTime = model.EndDateTime;
            this.Description = model.Description;
            this.IdProcess = model.IdProcess;
            this.PercentCompleted = model.PercentCompleted;
            this.Title = model.Title;
            this.Finished = model.Finished;
            this.TypeResult = model.TypeResult;
            this.ExtraValues = model.ExtraValues;
            this.FinishedUI = model.FinishedUI;
            this.Bytes = model.Bytes;
        }

        
        /// <summary>
        /// Builds a new secProcessQueue from the typed properties only. Nullable values are written
        /// just when they are set, and text is trimmed with all tab characters removed. No
        /// related-object references are attached for this type.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secProcessQueue GetBusinessObject()
        {
            var BO = new SOLLAVO.Core.Security.BusinessObjects.secProcessQueue();
            
        
            if (this.GuidsecProcessQueue != null)
                BO.GuidsecProcessQueue = this.GuidsecProcessQueue.Value;

            if (this.CreatedBy != null)
                BO.CreatedBy = this.CreatedBy.Value;

            if (this.UpdatedBy != null)
                BO.UpdatedBy = this.UpdatedBy.Value;

            if (this.CreatedDate != null)
                 if(this.CreatedDate != null)
                                BO.CreatedDate = ((DateTime)this.CreatedDate);

            if (this.UpdatedDate != null)
                 if(this.UpdatedDate != null)
                                BO.UpdatedDate = ((DateTime)this.UpdatedDate);

            if (this.GuidCompany != null)
                BO.GuidCompany = this.GuidCompany.Value;

            if (this.IsDeleted != null)
                BO.IsDeleted = this.IsDeleted.Value;

            // Copied unconditionally, so an unset model sends DateTime.MinValue.
            BO.StartDateTime = this.StartDateTime;

            if (this.EndDateTime != null)
                 if(this.EndDateTime != null)
                                BO.EndDateTime = ((DateTime)this.EndDateTime);

            if (this.Description != null)
                BO.Description = this.Description.Trim().Replace("\t",string.Empty);

            if (this.IdProcess != null)
                BO.IdProcess = this.IdProcess.Trim().Replace("\t",string.Empty);

            if (this.PercentCompleted != null)
                BO.PercentCompleted = this.PercentCompleted.Value;

            if (this.Title != null)
                BO.Title = this.Title.Trim().Replace("\t",string.Empty);

            // Always copied, so an unset model writes false.
            BO.Finished = this.Finished;

            if (this.TypeResult != null)
                BO.TypeResult = this.TypeResult.Trim().Replace("\t",string.Empty);

            if (this.ExtraValues != null)
                BO.ExtraValues = this.ExtraValues.Trim().Replace("\t",string.Empty);

            if (this.FinishedUI != null)
                BO.FinishedUI = this.FinishedUI.Value;

            if (this.Bytes != null)
                BO.Bytes = this.Bytes.Value;
            

            return BO;
        }
        
        /// <summary>
        /// Loads the model from a business object and keeps that object in the base class. Nullable
        /// values are copied only when they are set, so a null in the source leaves this model's
        /// current value.
        /// </summary>
        public void Bind(secProcessQueue businessObject)
        {
            base.BusinessObjectObject = businessObject;
            
           
            // The key is copied without a null check and always mirrors the source.
            this.GuidsecProcessQueue = businessObject.GuidsecProcessQueue;

            if (businessObject.CreatedBy != null)
                this.CreatedBy = businessObject.CreatedBy.Value;

            if (businessObject.UpdatedBy != null)
                this.UpdatedBy = businessObject.UpdatedBy.Value;

            if (businessObject.CreatedDate != null)
                this.CreatedDate = businessObject.CreatedDate.Value;

            if (businessObject.UpdatedDate != null)
                this.UpdatedDate = businessObject.UpdatedDate.Value;

            if (businessObject.GuidCompany != null)
                this.GuidCompany = businessObject.GuidCompany.Value;

            if (businessObject.IsDeleted != null)
                this.IsDeleted = businessObject.IsDeleted.Value;

            // StartDateTime is copied without a check, as is Finished below, because neither can
            // be null.
            this.StartDateTime = businessObject.StartDateTime;

            if (businessObject.EndDateTime != null)
                this.EndDateTime = businessObject.EndDateTime.Value;

            if (businessObject.Description != null)
                this.Description = businessObject.Description;

            if (businessObject.IdProcess != null)
                this.IdProcess = businessObject.IdProcess;

            if (businessObject.PercentCompleted != null)
                this.PercentCompleted = businessObject.PercentCompleted.Value;

            if (businessObject.Title != null)
                this.Title = businessObject.Title;

                this.Finished = businessObject.Finished;

            if (businessObject.TypeResult != null)
                this.TypeResult = businessObject.TypeResult;

            if (businessObject.ExtraValues != null)
                this.ExtraValues = businessObject.ExtraValues;

            if (businessObject.FinishedUI != null)
                this.FinishedUI = businessObject.FinishedUI.Value;

            if (businessObject.Bytes != null)
                this.Bytes = businessObject.Bytes.Value;
            
                

        }
        
    }

}
