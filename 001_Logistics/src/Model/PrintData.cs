/*
 * Internal container for everything needed to print a single AWB: the AWB number and location
 * code; the company and location address and contact details; the customer's code, name, address,
 * GST and HSN numbers; the consignee's name, address and GST; and shipment details such as origin,
 * destination, product, package type, quantity, weights, taxes and total. It only stores values:
 * nothing here formats, computes or validates them, and it is visible only inside this assembly.
 */
namespace Logistics.Model
{
 internal class PrintData
    {
        private string strawbno      = "";
        private string strlocation   = "";
        /// <summary>
        /// Fields prefixed b back the B-prefixed properties for the company and location block,
        /// such as BCompanyName, BLocationAdd1 and BGSTNo.
        /// </summary>
        private string bcompanyname = "";
        private string blocationname = "";
        private string badd1 = "";
        private string badd2 = "";
        private string badd3 = "";
        private string bpin = "";
        private string bfax = "";
        private string btel = "";
        private string bemail = "";
        private string bweb = "";
        private string bgst = "";
        /// <summary>
        /// The cust fields back the Cust properties, but custtel is exposed as CustMobileNo, so
        /// field and property names do not always match.
        /// </summary>
        private string custgst = "";
        private string custhsnno = "";
        /// <summary>
        /// custcode backs CustCode and custlocation backs CustLocation; every customer string
        /// starts empty.
        /// </summary>
        private string custcode = "";
        private string custname = "";
        private string custadd1 = "";
        private string custadd2 = "";
        private string custadd3 = "";
        private string custpin = "";
        private string custtel = "";
        private string custlocation = "";
        private string origin = "";
        private string dest = "";
        private string product = "";
        /// <summary>
        /// shipper is read and written through ShipperName.
        /// </summary>
        private string shipper = "";
        /// <summary>
        /// The con fields back the Con properties for the consignee, and contel is likewise exposed
        /// as ConMobileNo.
        /// </summary>
        private string consignee = "";
        private string conadd1 = "";
        private string conadd2 = "";
        private string conadd3 = "";
        private string conpin = "";
        private string contel = "";
        private string congst = "";
        private string packagetype = "";
        private string bookdate = "";
        /// <summary>
        /// tflag is exposed as T_Flag; it is a plain string, and no values for it are defined or
        /// checked here.
        /// </summary>
        private string tflag = "";
        /// <summary>
        /// Qty is a decimal here, unlike the int quantities in other models, and its 0.000000m
        /// default has a scale of six, so it formats as "0.000000" until set.
        /// </summary>
        private decimal qty = 0.000000m;
        private decimal actualwt = 0.000000m;
        /// <summary>
        /// ChargedWt starts at 0.0000m (four places) while ActualWt starts at 0.000000m (six), so
        /// the two unset weights print with different numbers of decimals.
        /// </summary>
        private decimal chargedwt = 0.0000m;
        /// <summary>
        /// The tax and total defaults use 0.000m, giving "0.000" when unset; TotalAmt is not
        /// derived from CGST, SGST or IGST, so callers must fill them and keep them consistent.
        /// </summary>
        private decimal sgst = 0.000m;
        private decimal cgst = 0.000m;
        private decimal igst = 0.000m;
        private decimal totalamt = 0.000m;
        /// <summary>
        /// AwbNo and Location_Code identify the shipment and the location; both start empty and
        /// accept null.
        /// </summary>
        public string AwbNo
        {
            get
            {
                return strawbno;
            }

            set
            {
                strawbno = value;
            }
        }
        public string Location_Code
        {
            get
            {
                return strlocation;
            }

            set
            {
                strlocation = value;
            }
        }
        /// <summary>
        /// BCompanyName sits with the location block but is a separate value from BLocationName.
        /// </summary>
        public string BCompanyName
        {
            get
            {
                return bcompanyname;
            }

            set
            {
                bcompanyname = value;
            }
        }
        public string BLocationName
        {
            get
            {
                return blocationname;
            }

            set
            {
                blocationname = value;
            }
        }
        public string BLocationAdd1
        {
            get
            {
                return badd1;
            }

            set
            {
                badd1 = value;
            }
        }
        public string BLocationAdd2
        {
            get
            {
                return badd2;
            }

            set
            {
                badd2 = value;
            }
        }
        public string BLocationAdd3
        {
            get
            {
                return badd3;
            }

            set
            {
                badd3 = value;
            }
        }
        public string BLocationPin
        {
            get
            {
                return bpin;
            }

            set
            {
                bpin = value;
            }
        }
        /// <summary>
        /// Telephone and fax are independent strings, and none of the contact values are
        /// format-checked.
        /// </summary>
        public string BLocationTel
        {
            get
            {
                return btel;
            }

            set
            {
                btel = value;
            }
        }
        public string BLocationFax
        {
            get
            {
                return bfax;
            }

            set
            {
                bfax = value;
            }
        }
        public string BLocationEmail
        {
            get
            {
                return bemail;
            }

            set
            {
                bemail = value;
            }
        }
        public string BLocationWeb
        {
            get
            {
                return bweb;
            }

            set
            {
                bweb = value;
            }
        }
        /// <summary>
        /// BGSTNo, CustGstNo and ConGST are held separately, so each party's number must be set on
        /// its own.
        /// </summary>
        public string BGSTNo
        {
            get
            {
                return bgst;
            }

            set
            {
                bgst = value;
            }
        }
        public string CustCode
        {
            get
            {
                return custcode;
            }

            set
            {
                custcode = value;
            }
        }
        public string CustName
        {
            get
            {
                return custname;
            }

            set
            {
                custname = value;
            }
        }
        public string CustLocation
        {
            get
            {
                return custlocation;
            }

            set
            {
                custlocation = value;
            }
        }
        public string CustGstNo
        {
            get
            {
                return custgst;
            }

            set
            {
                custgst = value;
            }
        }
        /// <summary>
        /// CustHSNNo is a plain string; no code or length rules apply.
        /// </summary>
        public string CustHSNNo
        {
            get
            {
                return custhsnno;
            }

            set
            {
                custhsnno = value;
            }
        }
        public string CustAdd1
        {
            get
            {
                return custadd1;
            }

            set
            {
                custadd1 = value;
            }
        }
        public string CustAdd2
        {
            get
            {
                return custadd2;
            }

            set
            {
                custadd2 = value;
            }
        }
        public string CustAdd3
        {
            get
            {
                return custadd3;
            }

            set
            {
                custadd3 = value;
            }
        }
        public string CustPin
        {
            get
            {
                return custpin;
            }

            set
            {
                custpin = value;
            }
        }
        /// <summary>
        /// CustMobileNo returns custtel, which only this property's setter writes.
        /// </summary>
        public string CustMobileNo
        {
            get
            {
                return custtel;
            }

            set
            {
                custtel = value;
            }
        }
        public string Consignee
        {
            get
            {
                return consignee;
            }

            set
            {
                consignee = value;
            }
        }
        public string ConAdd1
        {
            get
            {
                return conadd1;
            }

            set
            {
                conadd1 = value;
            }
        }
        public string ConAdd2
        {
            get
            {
                return conadd2;
            }

            set
            {
                conadd2 = value;
            }
        }
        public string ConAdd3
        {
            get
            {
                return conadd3;
            }

            set
            {
                conadd3 = value;
            }
        }
        public string ConPin
        {
            get
            {
                return conpin;
            }

            set
            {
                conpin = value;
            }
        }
        public string ConMobileNo
        {
            get
            {
                return contel;
            }

            set
            {
                contel = value;
            }
        }
        public string ConGST
        {
            get
            {
                return congst;
            }

            set
            {
                congst = value;
            }
        }

        public string ShipperName
        {
            get
            {
                return shipper;
            }

            set
            {
                shipper = value;
            }
        }
        /// <summary>
        /// Origin and Destination are free text, unrelated to Location_Code; the class keeps no
        /// link between them.
        /// </summary>
        public string Origin
        {
            get
            {
                return origin;
            }

            set
            {
                origin = value;
            }
        }
        public string Destination
        {
            get
            {
                return dest;
            }

            set
            {
                dest = value;
            }
        }
        public string Product
        {
            get
            {
                return product;
            }

            set
            {
                product = value;
            }
        }
        /// <summary>
        /// Qty accepts fractions and negative values alike, since no range is checked.
        /// </summary>
        public decimal Qty
        {
            get
            {
                return qty;
            }

            set
            {
                qty = value;
            }
        }
        /// <summary>
        /// ActualWt and ChargedWt are separate stored values; ChargedWt is not computed from
        /// ActualWt here.
        /// </summary>
        public decimal ActualWt
        {
            get
            {
                return actualwt;
            }

            set
            {
                actualwt = value;
            }
        }

        public decimal ChargedWt
        {
            get
            {
                return chargedwt;
            }

            set
            {
                chargedwt = value;
            }
        }
        public string T_Flag
        {
            get
            {
                return tflag;
            }

            set
            {
                tflag = value;
            }
        }
        /// <summary>
        /// PackageType and Product are plain strings with no list of allowed values.
        /// </summary>
        public string PackageType
        {
            get
            {
                return packagetype;
            }

            set
            {
                packagetype = value;
            }
        }

        /// <summary>
        /// BookDate is stored as text, so its printed form is exactly the string the caller
        /// supplied.
        /// </summary>
        public string BookDate
        {
            get
            {
                return bookdate;
            }

            set
            {
                bookdate = value;
            }
        }
        /// <summary>
        /// TotalAmt, like the tax amounts, is a decimal that keeps the scale of the value assigned,
        /// so 12.5m prints as "12.5" while 12.50m prints as "12.50".
        /// </summary>
        public decimal TotalAmt
        {
            get
            {
                return totalamt;
            }

            set
            {
                totalamt = value;
            }
        }
        /// <summary>
        /// Nothing here enforces any combination of CGST, SGST and IGST; each keeps whatever value
        /// was assigned.
        /// </summary>
        public decimal CGST
        {
            get
            {
                return cgst;
            }

            set
            {
                cgst = value;
            }
        }
        public decimal SGST
        {
            get
            {
                return sgst;
            }

            set
            {
                sgst = value;
            }
        }
        public decimal IGST
        {
            get
            {
                return igst;
            }

            set
            {
                igst = value;
            }
        }

    }
}
