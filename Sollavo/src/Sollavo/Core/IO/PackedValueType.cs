/*
 * Byte tags for a packed value encoding: each value kind maps to one tag byte, and a second set of
 * names aliases those same tags.
 */
namespace Sollavo.Core.IO
{
    /// <summary>
    /// The byte base type keeps every tag to one byte, so casting a member to byte and back gives
    /// the same member.
    /// </summary>
    public enum PackedValueType : byte
    {
        IntegerZero = 0x40,
        DoubleZero = 0xD0,
        Double = 0xDD,
        Unset = 0xa0,
        FailedMatch = 0xCE,
        Empty = 0xAE,
        StickyEmpty = 0xAF,
        BoolFalse = 0xB0,
        BoolTrue = 0xB1,
        PositiveInt = 0x81,
        NegativeInt = 0x82,
        Guid = 0x83,
        /// <summary>
        /// Decimal's tag 0xde and Double's tag 0xDD are different tags; letter case in the hex
        /// literals has no effect.
        /// </summary>
        Decimal = 0xde,
        String = 0xAA,
        ByteArray = 0xBA,
        DateTime = 0xDA,
        ValueList = 0xC0,
        EnhancedValue = 0xC2,
        AppDefinedValue = 0xC3,
        DataArray = 0xc4,
        CalculatedArray = 0xc5,
        Reference = 0xc6,
        Function = 0xc7,

        // The names the runtime's packed reader and writers use for the same tags.
        ZeroInt32 = IntegerZero,
        ZeroDouble = DoubleZero,
        False = BoolFalse,
        True = BoolTrue,
        Value7BitPositive = PositiveInt,
        Value7BitNegative = NegativeInt,
        PackedGuid = Guid,
        StringExplicitLength = String,
        ExternalValue = AppDefinedValue,
        CalculatedValue = EnhancedValue,
        Runtime_DataArray = DataArray,
        Runtime_CalculatedArray = CalculatedArray,
        Runtime_IndirectReference = Reference,
        /// <summary>
        /// Runtime_UnionReference is the only alias with a value of its own, 0xc8, which no other
        /// member uses.
        /// </summary>
        Runtime_UnionReference = 0xc8,
    }
}
