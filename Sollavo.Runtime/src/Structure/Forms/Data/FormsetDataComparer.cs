/*
 * Orders two formset data snapshots by comparing metadata first and then forms, returning the
 * first non-zero result at each level. Forms, sheets and cells are compared through
 * CompareItemProviderTo, with the compare methods here passed in as delegates and the shared log
 * passed alongside. Sheet and cell comparisons run only when DeeperCompare is set. Individual
 * values go through ExactValueComparison, except plain cell values, which are only checked for
 * equality.
 */
using System;
using System.Linq;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Metadata;
using Sollavo.Core.Collections;
using Sollavo.Core;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Data
{
   public class FormsetDataComparer
   {
      private readonly ILog _log = LogFactory.Create<FormsetDataComparer>();

      /// <summary>
      /// The comparePersistedMetadataOnly flag affects only the formset's own metadata, not the
      /// forms compared afterwards.
      /// </summary>
      public int Compare(IFormsetData left, IFormsetData right, bool comparePersistedMetadataOnly = false)
      {
         // first compare metadata, then forms

         int result;
         if (comparePersistedMetadataOnly)
         {
            // Only persisted metadata is counted. Both sides are sorted so entries can be matched
            // by position; a count difference decides first, then each pair's key, then its value.
            var leftMetadata = left.MetadataValues.SortedItems.Where(x => x.Key.PersistValue).ToArray();
            var rightMetadata = right.MetadataValues.SortedItems.Where(x => x.Key.PersistValue).ToArray();
            result = leftMetadata.Length.CompareTo(rightMetadata.Length);
            if (result != 0)
            {
               return result;
            }
            for (int i = 0; i < leftMetadata.Length; i++)
            {
               result = leftMetadata[i].Key.CompareTo(rightMetadata[i].Key);
               if (result != 0)
               {
                  return result;
               }
               result = CompareMetadataValues(leftMetadata[i], rightMetadata[i]);
               if (result != 0)
               {
                  return result;
               }
            }
         }
         else
         {
            // Without the flag, every metadata value takes part, persisted or not.
            result = left.MetadataValues.CompareItemProviderTo(right.MetadataValues, CompareMetadataValues, _log);
            if (result != 0)
            {
               return result;
            }
         }

         // Forms are compared the same way in both modes, so form metadata is always compared in
         // full, whatever the flag says.
         result = left.Forms.CompareItemProviderTo(right.Forms, CompareForms, _log);
         if (result != 0)
         {
            return result;
         }

         // formset children do not have values

         return 0;
      }

      public int CompareMetadataValues(IMetadataValue left, IMetadataValue right)
      {
         // Both sides are wrapped with RuntimeValue.Create before the exact comparison, so they
         // are compared in the same form.
         var leftValue = RuntimeValue.Create(left.Value);
         var rightValue = RuntimeValue.Create(right.Value);
         return ExactValueComparison.Compare(leftValue.AsVariant, rightValue.AsVariant);
      }

      public int CompareDataValues(INamedValue<Variant> left, INamedValue<Variant> right)
      {
         return ExactValueComparison.Compare(left.Value, right.Value);
      }

      /// <summary>
      /// This is a public, mutable field that defaults to false, so by default two forms with the
      /// same master id and metadata compare equal even when their cells or sheets differ.
      /// </summary>
      public bool DeeperCompare = false;
      public int CompareForms(IFormData left, IFormData right)
      {
         // compare the master id
         var result = left.MasterId.CompareToAndHandleNull(right.MasterId);
         if (result != 0)
         {
            return result;
         }

         result = left.MetadataValues.CompareItemProviderTo(right.MetadataValues, CompareMetadataValues, _log);
         if (result != 0)
         {
            return result;
         }
         // Cells are compared before sheets, so a cell difference is reported even when the sheets
         // also differ.
         if (DeeperCompare)
         {
            result = left.Cells.CompareItemProviderTo(right.Cells, CompareCells, _log);
            if (result != 0)
            {
               return result;
            }
            result = left.Sheets.CompareItemProviderTo(right.Sheets, CompareSheets, _log);
            if (result != 0)
            {
               return result;
            }
         }
         return 0;
      }

      /// <summary>
      /// Checks the id, then the metadata, then the cells, stopping at the first difference.
      /// </summary>
      public int CompareSheets(ISheetData left, ISheetData right)
      {
         // check the id
         var result = left.Id.CompareToAndHandleNull(right.Id);
         if (result != 0)
         {
            return result;
         }

         // metadata should be equal
         result = left.MetadataValues.CompareItemProviderTo(right.MetadataValues, CompareMetadataValues, _log);
         if (result != 0)
         {
            return result;
         }

         // compare the cells
         result = left.Cells.CompareItemProviderTo(right.Cells, CompareCells, _log);
         if (result != 0)
         {
            return result;
         }
         return 0;
      }

      public int CompareCells(INamedCellData left, INamedCellData right)
      {
         var result = left.Id.CompareToAndHandleNull(right.Id);
         if (result != 0)
         {
            return result;
         }

         result = left.MetadataValues.CompareItemProviderTo(right.MetadataValues, CompareMetadataValues, _log);
         if (result != 0)
         {
            return result;
         }

         // we can't compare arrays here because we could have a mix of fork and no-fork cases
         if (!left.Value.IsCellDataArray() && !left.Value.IsArrayRef() && !left.Value.IsValueArray() &&
            !right.Value.IsCellDataArray() && !right.Value.IsArrayRef() && !right.Value.IsValueArray())
         {
            // Returns 1 for any difference and never a negative value, so this shows only
            // inequality, not order: comparing 2 with 5 and 5 with 2 both give 1.
            result = !left.Value.Equals(right.Value) ? 1 : 0;
            if (result != 0)
            {
               return result;
            }
         }
         // Reached when the ids and metadata match and either the plain values are equal or either
         // side holds an array, in which case the values are not compared at all.
         return 0;
      }
   }
}
