/*
 * Tests the canonical text of PortableId and UniformId by printing ids and parsing the text back.
 * The tests cover values that contain '/', empty values and bare root segments.
 * ActiveModelReferenceMapper.MapCurrent on a cell of another form instance is also tested. The
 * rest checks the order of cell ids and equality and hashing across the id types used as HashSet
 * keys.
 */
using System.Collections.Generic;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Runtime.Structure
{
    /// <summary>
    /// Ids print as "Axis[Key=Value]" segments joined by '/', and FromCanonicalString reads that
    /// text back into a PortableId equal to the one printed.
    /// </summary>
    public class UniformIdTests
    {
        /// <summary>
        /// A formset, sheet and matrix cell chain must parse back as a PortableId equal to the
        /// original and print the same text again. Its segment value must come back as a MatrixPos,
        /// not a string.
        /// </summary>
        [Fact]
        public void PortableIdPrintsAndParsesBack()
        {
            var formset = new PortableId(null, FormsetUniformIdAxis.Formset, "Return 2023");
            var sheet = new PortableId(formset, FormsetUniformIdAxis.Sheet, "Page1");
            var cell = new PortableId(sheet, FormsetUniformIdAxis.MatrixCell, MatrixPos.Create(2, 3));

            string text = cell.ToString();
            IUniformId parsed = UniformId.FromCanonicalString(text);

            // Only the prefix is pinned; the cell position's text is left to MatrixPos.
            Assert.StartsWith("Formset[Id=Return 2023]/Sheet[Name=Page1]/MatrixCell[Position=", text);
            Assert.IsType<PortableId>(parsed);
            Assert.True(parsed.IsEqualTo(cell));
            Assert.Equal(text, parsed.ToString());
            Assert.Equal(MatrixPos.Create(2, 3), parsed.Segment.Value);
        }

        /// <summary>
        /// The slashes in "rate/2" and "a/b" are inside brackets, so the parser must not split on
        /// them. The Argument segment comes back as the root, with a null parent.
        /// </summary>
        [Fact]
        public void UniformIdPrintsAndASlashInsideAValueStaysInItsSegment()
        {
            IUniformId argument = UniformId.CreateArgumentUniformId("rate/2");
            var data = new UniformId(argument, UniformId.SimpleDataUniformIdAxis, "a/b");

            Assert.Equal("Argument[Name=rate/2]/Data[Name=a/b]", data.ToString());
            IUniformId parsed = UniformId.FromCanonicalString(data.ToString());
            Assert.Equal("a/b", parsed.Segment.Value);
            Assert.Equal("rate/2", parsed.Parent.Segment.Value);
            Assert.Null(parsed.Parent.Parent);
            Assert.True(parsed.IsEqualTo(data));
        }

        /// <summary>
        /// The context is cell (1,1) of form instance ("F1040", 1), and the other id is cell (2,3)
        /// of instance 2 under the same formset. MapCurrent must return an id equal to the other
        /// one, so its own form instance is kept rather than replaced by the context's.
        /// </summary>
        [Fact]
        public void MapCurrentKeepsACellOfAnotherFormUnderItsFormset()
        {
            var formset = new UniformId(null, FormsetUniformIdAxis.Formset, "Return 2023");
            IUniformId context = formset.CreateChildId(FormsetUniformIdAxis.FormInstance, new FormKey("F1040", 1))
                .CreateChildId(FormsetUniformIdAxis.Sheet, "Page1")
                .CreateChildId(FormsetUniformIdAxis.MatrixCell, MatrixPos.Create(1, 1));
            IUniformId other = formset.CreateChildId(FormsetUniformIdAxis.FormInstance, new FormKey("F1040", 2))
                .CreateChildId(FormsetUniformIdAxis.Sheet, "Page1")
                .CreateChildId(FormsetUniformIdAxis.MatrixCell, MatrixPos.Create(2, 3));

            IUniformId mapped = ActiveModelReferenceMapper.MapCurrent(other, context);

            Assert.True(mapped.IsEqualTo(other));
        }

        /// <summary>
        /// A root segment with a null value prints as a bare "Root" with no brackets, and it must
        /// parse back as its own segment on SimpleRootUniformIdAxis.
        /// </summary>
        [Fact]
        public void ABareSegmentParsesAsASegmentOfItsOwn()
        {
            var root = new UniformId((IUniformId)null, UniformId.SimpleRootUniformIdAxis, null);
            var data = new UniformId(root, UniformId.SimpleDataUniformIdAxis, "x");

            Assert.Equal("Root/Data[Name=x]", data.ToString());
            IUniformId parsed = UniformId.FromCanonicalString(data.ToString());
            Assert.Equal("x", parsed.Segment.Value);
            Assert.Equal(UniformId.SimpleRootUniformIdAxis, parsed.Parent.Segment.Axis);
            Assert.True(parsed.IsEqualTo(data));
        }

        /// <summary>
        /// An empty name prints with nothing between the brackets and must parse back as "", not as
        /// null.
        /// </summary>
        [Fact]
        public void AnEmptyValueParsesBack()
        {
            IUniformId argument = UniformId.CreateArgumentUniformId("");

            IUniformId parsed = UniformId.FromCanonicalString(argument.ToString());

            Assert.Equal("", parsed.Segment.Value);
            Assert.True(parsed.IsEqualTo(argument));
        }

        /// <summary>
        /// As text, "B10" sorts before "B9", since '1' comes before '9'. CompareTo must order by
        /// row instead, so B9 comes first.
        /// </summary>
        [Fact]
        public void CellIdsSortByRowNotByTheirText()
        {
            var sheet = new PortableId(null, FormsetUniformIdAxis.Sheet, "Page1");
            var b9 = new PortableId(sheet, FormsetUniformIdAxis.MatrixCell, MatrixPos.Parse("B9"));
            var b10 = new PortableId(sheet, FormsetUniformIdAxis.MatrixCell, MatrixPos.Parse("B10"));

            Assert.True(b9.CompareTo(b10) < 0);
        }

        /// <summary>
        /// FormsetRef is itself an IUniformId. A HashSet must find it both through another
        /// FormsetRef and through a PortableId of the same axis and value, so hash codes and
        /// equality must agree across types.
        /// </summary>
        [Fact]
        public void AnObjectThatIsItsOwnIdIsFoundInAHashSetByAnEqualId()
        {
            var ids = new HashSet<IUniformId> { new FormsetRef("Return 2023") };

            Assert.True(ids.Contains(new FormsetRef("Return 2023")));
            Assert.True(ids.Contains(new PortableId(null, FormsetUniformIdAxis.Formset, "Return 2023")));
        }

        /// <summary>
        /// A MatrixPosUniformId with no parent must hash and compare equal to a PortableId with a
        /// null parent, the same axis and the same MatrixPos.
        /// </summary>
        [Fact]
        public void ARootIdIsFoundInAHashSetByAnEqualIdOfAnotherType()
        {
            var ids = new HashSet<IUniformId> { new MatrixPosUniformId(MatrixPos.Create(2, 3), FormsetUniformIdAxis.MatrixCell) };

            Assert.True(ids.Contains(new PortableId(null, FormsetUniformIdAxis.MatrixCell, MatrixPos.Create(2, 3))));
        }
    }
}
