// Stand-in for the maker's signing library (SignatureUtils): version 0 of the signed motor data,
// with the fields that FormatConverter.ConvertDataV0 fills.
using System;
using SignatureUtils.SigningTool;

namespace SignatureUtils.Data.MotorDataV0
{
    public class MotorData : SignedData
    {
        public Motor Motor { get; set; }
    }

    public class Motor
    {
        public String CatalogNumber { get; set; }
        public Int16 MotorTypeID { get; set; }
        public float MotorUnits { get; set; }
    }
}
