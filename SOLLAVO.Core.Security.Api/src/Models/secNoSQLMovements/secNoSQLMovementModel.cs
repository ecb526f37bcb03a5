/*
 * Moves a movement record between the API and its business object, copying only non-null fields in
 * either direction. The constructor or Bind(businessObject) loads it, and GetBusinessObject builds
 * a new object. Three counters and two dates have text views. The counters let override text
 * replace the number, and the dates format and parse through DateTime. FksecBusinessObject, or
 * failing that GuidBusinessObject, selects the related business object on the way out.
 */
using SOLLAVO.Core.Common.Entities.Metadata;

using System;

namespace SOLLAVO.Core.Security.Api.Models.secNoSQLMovements
{
	public class secNoSQLMovementModel : SOLLAVO.Core.Api.Models.ModelBase
	{
		public secNoSQLMovementModel(SOLLAVO.Core.Security.BusinessObjects.secNoSQLMovement resultObj)
		{
			Bind(resultObj);
		}

		public secNoSQLMovementModel()
		{
		}
		/// <summary>
		/// Reading Id gives "" when GuidNoSQLMovement is null. Null or empty text clears
		/// GuidNoSQLMovement; Guid.Parse throws on malformed text.
		/// </summary>
		public override string Id { get { return GuidNoSQLMovement.ToString(); } set { GuidNoSQLMovement = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); } }

		/// <summary>
		/// Display text is the ItemsForBulk count, for example "12", or empty when the count is
		/// null.
		/// </summary>
		public override string ToString()
		{
			if (ItemsForBulk.HasValue)
				return ItemsForBulk.ToString();
			return "";
		}

		[SystemProperty]
		public Guid? GuidNoSQLMovement { get; set; }
		public Guid? GuidBusinessObject { get; set; }
		/// <summary>
		/// When non-empty, this text is returned by ItemsForBulkText in place of the count.
		/// </summary>
		public string _ItemsForBulkText  =  null;

		public int? ItemsForBulk { get; set; }
		/// <summary>
		/// Example: ItemsForBulk = 12 with no override reads "12"; assigning "" restores the
		/// fallback because empty counts as unset.
		/// </summary>
		public string ItemsForBulkText
		{
			get
			{
				if (string.IsNullOrEmpty(_ItemsForBulkText))
				{
					if (ItemsForBulk.HasValue)
						return ItemsForBulk.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _ItemsForBulkText;
				}
			}
			set { _ItemsForBulkText = value; }
		}
		/// <summary>
		/// Override for PlaninglForMoveText, with the same rule as the other counter texts.
		/// </summary>
		public string _PlaninglForMoveText  =  null;

		public int? PlaninglForMove { get; set; }
		public string PlaninglForMoveText
		{
			get
			{
				if (string.IsNullOrEmpty(_PlaninglForMoveText))
				{
					if (PlaninglForMove.HasValue)
						return PlaninglForMove.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _PlaninglForMoveText;
				}
			}
			set { _PlaninglForMoveText = value; }
		}
		/// <summary>
		/// Override for TotalMoveText; null or empty falls back to TotalMove.
		/// </summary>
		public string _TotalMoveText  =  null;

		public int? TotalMove { get; set; }
		public string TotalMoveText
		{
			get
			{
				if (string.IsNullOrEmpty(_TotalMoveText))
				{
					if (TotalMove.HasValue)
						return TotalMove.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _TotalMoveText;
				}
			}
			set { _TotalMoveText = value; }
		}
		public DateTime? UpdatedDate { get; set; }
		/// <summary>
		/// Reads in the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss, with no offset.
		/// </summary>
		public string UpdatedDateText
		{
			get { 
				if (UpdatedDate is DateTime) 
					return UpdatedDate.Value.ToString("s"); 
				else 
					return string.Empty; 
					}
			// Null or empty text leaves UpdatedDate unchanged rather than clearing it. Other text
			// is parsed by Convert.ToDateTime under the current culture and throws FormatException
			// when it cannot be read.
			set 
			{ if (!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value);
			}
		}
		public DateTime? CreatedDate { get; set; }
		/// <summary>
		/// Reads only the date part, in the current culture's short pattern, so writing back what
		/// was read drops the time of day.
		/// </summary>
		public string CreatedDateText
		{
			get { 
				if (CreatedDate is DateTime) 
					return CreatedDate.Value.ToShortDateString(); 
				else 
					return string.Empty; 
					}
			set 
			{ if (!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value);
			}
		}
		public Guid? GuidReusableStorageSource { get; set; }
		public Guid? GuidReusableStorageTarget { get; set; }
		public Guid? FksecBusinessObject { get; set; }
		public string FksecBusinessObjectText { get; set; }

		/// <summary>
		/// Copies the nine plain fields; FksecBusinessObject and its text are not copied.
		/// </summary>
		public void Bind(secNoSQLMovementModel model)
		{
			GuidNoSQLMovement = model.GuidNoSQLMovement;
			GuidBusinessObject = model.GuidBusinessObject;
			ItemsForBulk = model.ItemsForBulk;
			PlaninglForMove = model.PlaninglForMove;
			TotalMove = model.TotalMove;
			UpdatedDate = model.UpdatedDate;
			CreatedDate = model.CreatedDate;
			GuidReusableStorageSource = model.GuidReusableStorageSource;
			GuidReusableStorageTarget = model.GuidReusableStorageTarget;
		}

		public SOLLAVO.Core.Security.BusinessObjects.secNoSQLMovement GetBusinessObject()
		{
			var result = new SOLLAVO.Core.Security.BusinessObjects.secNoSQLMovement();
			
					if(GuidNoSQLMovement is Guid) result.GuidNoSQLMovement = GuidNoSQLMovement.Value; 
			if(GuidBusinessObject is Guid) result.GuidBusinessObject = (Guid)GuidBusinessObject; 
			if(ItemsForBulk is int) result.ItemsForBulk = (int)ItemsForBulk; 
			if(PlaninglForMove is int) result.PlaninglForMove = (int)PlaninglForMove; 
			if(TotalMove is int) result.TotalMove = (int)TotalMove; 
			if(UpdatedDate is DateTime) result.UpdatedDate = (DateTime)UpdatedDate; 
			if(CreatedDate is DateTime) result.CreatedDate = (DateTime)CreatedDate; 
			if(GuidReusableStorageSource is Guid) result.GuidReusableStorageSource = (Guid)GuidReusableStorageSource; 
			if(GuidReusableStorageTarget is Guid) result.GuidReusableStorageTarget = (Guid)GuidReusableStorageTarget; 
			// When only GuidBusinessObject is set, it is also stored into FksecBusinessObject, so
			// calling GetBusinessObject changes this model. A set FksecBusinessObject takes
			// precedence over GuidBusinessObject for the link.
			if (FksecBusinessObject is Guid || GuidBusinessObject is Guid )
			{
				if(GuidBusinessObject is Guid && !(FksecBusinessObject is Guid)) FksecBusinessObject = GuidBusinessObject;

				result.secBusinessObject = new SOLLAVO.Core.Security.BusinessObjects.secBusinessObject(){ GuidBusinessObject = (Guid) FksecBusinessObject};
			}

			return result;
		}

		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secNoSQLMovement businessObject)
		{
			BusinessObjectObject = businessObject;
			
					GuidNoSQLMovement = businessObject.GuidNoSQLMovement;
			// A null source value skips the assignment, keeping whatever this model held before.
			if(!(businessObject.GuidBusinessObject is null)) GuidBusinessObject = businessObject.GuidBusinessObject.Value;
			if(!(businessObject.ItemsForBulk is null)) ItemsForBulk = businessObject.ItemsForBulk.Value;
			if(!(businessObject.PlaninglForMove is null)) PlaninglForMove = businessObject.PlaninglForMove.Value;
			if(!(businessObject.TotalMove is null)) TotalMove = businessObject.TotalMove.Value;
			if(!(businessObject.UpdatedDate is null)) UpdatedDate = businessObject.UpdatedDate.Value;
			if(!(businessObject.CreatedDate is null)) CreatedDate = businessObject.CreatedDate.Value;
			if(!(businessObject.GuidReusableStorageSource is null)) GuidReusableStorageSource = businessObject.GuidReusableStorageSource.Value;
			if(!(businessObject.GuidReusableStorageTarget is null)) GuidReusableStorageTarget = businessObject.GuidReusableStorageTarget.Value;
			if (!(businessObject.secBusinessObject is null))
			{
				// Display text comes from the related object's Name, or empty when Name is null.
				FksecBusinessObjectText = businessObject.secBusinessObject.Name is string ? businessObject.secBusinessObject.Name.ToString() : "";
				FksecBusinessObject = businessObject.secBusinessObject.GuidBusinessObject;
			}
		}
	}
}
