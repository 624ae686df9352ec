/*
 * Defines eighteen element kinds, numbered explicitly and contiguously from 0 to 17.
 */
using System.Drawing.Printing;

namespace IxriZa
{
    internal enum TypeEnum
    {
        /// <summary>
        /// Explicit values keep integer casts stable even if members are reordered.
        /// </summary>
        CheckRegion = 0,
        StubRegion = 1,
        Label = 2,
        Box = 3,
        Line = 4,
        SignatureLine = 5,
        Picture = 6,
        PictureField = 7,
        MICRLine = 8,
        SingleText = 9,
        SingleCurrency = 10,
        SingleDate = 11,
        MultiText = 12,
        MultiTextReverse = 13,
        MultiNumeric = 14,
        MultiCurrency = 15,
        MultiDate = 16,
        /// <summary>
        /// Overflow is the highest value.
        /// </summary>
        Overflow = 17
    }
}
