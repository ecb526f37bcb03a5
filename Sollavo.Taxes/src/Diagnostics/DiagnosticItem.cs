/*
 * Defines a diagnostic whose equality depends on correlation, level, message and filing type.
 * OriginatingProviderName is left out, so items from different providers can compare equal. The
 * object Equals, the typed Equals and != all route into ==, and GetHashCode mixes the same four
 * values so equal items hash alike.
 */
namespace Sollavo.Taxes.Diagnostics
{
  public class DiagnosticItem
    : System.IEquatable<DiagnosticItem>
  {
    public string OriginatingProviderName { get; set; }

    public DiagnosticItemLevel Level { get; set; }

    public string Correlation { get; set; }

    public string Message { get; set; }

    public FilingType FilingType { get; set; }

    public override bool Equals(object obj)
    {
      // A null argument goes to object.Equals, which returns false here because this instance is
      // not null.
      if (obj == null)
      {
        return base.Equals(obj);
      }

      if (!(obj is DiagnosticItem))
      {
        return false;
      }

      return Equals((DiagnosticItem)obj);
    }

    public bool Equals(DiagnosticItem other)
      => this == other;

    public static bool operator ==(DiagnosticItem first, DiagnosticItem second)
    {
      // The same reference, or both null, counts as equal before any member is read.
      if (ReferenceEquals(first, second))
      {
        return true;
      }

      if (first is null || second is null)
      {
        return false;
      }

      return
        first.Correlation == second.Correlation &&
        first.Level == second.Level &&
        first.Message == second.Message &&
        first.FilingType == second.FilingType;
    }

    public static bool operator !=(DiagnosticItem first, DiagnosticItem second)
      => !(first == second);

    public override int GetHashCode()
    {
      unchecked
      {
        // The hash starts at 17 and is multiplied by 397 before each XOR, and a null string adds
        // 0.
        int hashCode = 17;
        hashCode = (hashCode * 397) ^ (this.Correlation is null ? 0 : this.Correlation.GetHashCode());
        hashCode = (hashCode * 397) ^ this.Level.GetHashCode();
        hashCode = (hashCode * 397) ^ (this.Message is null ? 0 : this.Message.GetHashCode());
        return (hashCode * 397) ^ FilingType.GetHashCode();
      }
    }
  }
}
