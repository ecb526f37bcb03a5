/*
 * Represents a laid-out matrix cell, identified by the position it was created with.
 */
using System.Diagnostics;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Formatting;

namespace Sollavo.Runtime.Presentation.Layout
{
   [DebuggerDisplay("LayedOutMatrixCell({Range})")]
   public class LayedOutMatrixCell : LayedOutCell
   {
     public int KeyRow;
     public LayedOutMatrixCell(ICalcModelAdaptor calcModelAdaptor, IValueFormattingServices formattingServices, ViewPosId keyPosition) : base(calcModelAdaptor, formattingServices) { KeyPosition = keyPosition; }
     public ViewPosId KeyPosition { get; private set; }
     public MatrixRange Range { get; set; }

     public override string ToString()
     {
       return "LayedOutCell Key = " + KeyPosition.ToString();
     }

     /// <summary>
     /// Returns the key position given at construction, so the cell's identity stays fixed even
     /// when Range is reassigned.
     /// </summary>
     public override ViewPosId SheetUniqueId
     {
       get 
       {
         return KeyPosition;
       }
     }

   }
}
