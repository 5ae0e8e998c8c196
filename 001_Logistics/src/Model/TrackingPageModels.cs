/*
 * Plain data holders for a shipment tracking result and its proof-of-delivery events, with every
 * property a direct get/set over a private field and no validation or conversion. TrackResult
 * keeps all shipment values, including quantity, weight and dates, as strings, and holds its event
 * list as a PODDetails array. Its string fields start as empty strings, while the array and every
 * PODDetails field start null, so readers must allow for null on those. ServiceType is the one
 * computed member: it always reports "Tracking" whatever is assigned to it.
 */
namespace Logistics.Model
{
    #region Tracking
    /// <summary>
    /// One shipment's tracking record; a new instance reads back empty strings for every text
    /// property until a value is assigned.
    /// </summary>
    public class TrackResult
    {
        private string strAWBNo = "";
        private string strBookingDate = "";
        private string strOrigin = "";
        private string strDestination = "";
        private string strConsignor = "";
        private string strConsignee = "";
        /// <summary>
        /// Quantity and weight are stored as text exactly as assigned; nothing here parses them, so
        /// any numeric check or arithmetic belongs to the caller.
        /// </summary>
        private string strQty = "";
        private string strWeight = "";
        private string strStatus = "";
        private string strForwardNo = "";
        private string strSignatory = "";
        /// <summary>
        /// DeliveryDate and DeliveryTime are independent of DelvTime below; setting one never
        /// updates the other field.
        /// </summary>
        private string strDeliveryDate = "";
        private string strDeliveryTime = "";
        private string strReceiverName = "";
        private string strTelNo = "";
        private string strRemarks = "";
        private string strProduct = "";
        private string strClient = "";
        private string strVolumetric = "";
        private string strDelvTime = "";
        /// <summary>
        /// VendorAwbNo is stored separately from AWBNo; neither property reads or writes the
        /// other's field.
        /// </summary>
        private string strVendorAwbNo = "";
        /// <summary>
        /// No initializer, so PODDetails returns null, not an empty array, until assigned;
        /// enumerating it on a fresh instance throws NullReferenceException.
        /// </summary>
        private PODDetails[] objPODDetails;

        public string VendorAwbNo
        {
            get
            {
                return strVendorAwbNo;
            }
            set
            {
                strVendorAwbNo = value;
            }
        }

        public string Product
        {
            get
            {
                return strProduct;
            }
            set
            {
                strProduct = value;
            }
        }

        public string Client
        {
            get
            {
                return strClient;
            }
            set
            {
                strClient = value;
            }
        }

        public string Volumetric
        {
            get
            {
                return strVolumetric;
            }
            set
            {
                strVolumetric = value;
            }
        }

        public string DelvTime
        {
            get
            {
                return strDelvTime;
            }
            set
            {
                strDelvTime = value;
            }
        }

        /// <summary>
        /// The getter ignores all state and always yields "Tracking"; the empty setter accepts and
        /// discards any assigned value, so writes never change what is read back.
        /// </summary>
        public string ServiceType
        {
            get
            {
                return "Tracking";
            }
            set
            {

            }
        }

        public string ForwardNo
        {
            get
            {
                return strForwardNo;
            }
            set
            {
                strForwardNo = value;
            }
        }

        public string Signatory
        {
            get
            {
                return strSignatory;
            }
            set
            {
                strSignatory = value;
            }
        }

        public string DeliveryDate
        {
            get
            {
                return strDeliveryDate;
            }
            set
            {
                strDeliveryDate = value;
            }
        }

        public string DeliveryTime
        {
            get
            {
                return strDeliveryTime;
            }
            set
            {
                strDeliveryTime = value;
            }
        }

        public string ReceiverName
        {
            get
            {
                return strReceiverName;
            }
            set
            {
                strReceiverName = value;
            }
        }

        public string TelNo
        {
            get
            {
                return strTelNo;
            }
            set
            {
                strTelNo = value;
            }
        }

        public string Remarks
        {
            get
            {
                return strRemarks;
            }
            set
            {
                strRemarks = value;
            }
        }

        public string AWBNo
        {
            get
            {
                return strAWBNo;
            }
            set
            {
                strAWBNo = value;
            }
        }

        public string BookingDate
        {
            get
            {
                return strBookingDate;
            }
            set
            {
                strBookingDate = value;
            }
        }

        public string Origin
        {
            get
            {
                return strOrigin;
            }
            set
            {
                strOrigin = value;
            }
        }

        public string Destination
        {
            get
            {
                return strDestination;
            }
            set
            {
                strDestination = value;
            }
        }

        public string Consignor
        {
            get
            {
                return strConsignor;
            }
            set
            {
                strConsignor = value;
            }
        }

        public string Consignee
        {
            get
            {
                return strConsignee;
            }
            set
            {
                strConsignee = value;
            }
        }

        public string Qty
        {
            get
            {
                return strQty;
            }
            set
            {
                strQty = value;
            }
        }

        public string Weight
        {
            get
            {
                return strWeight;
            }
            set
            {
                strWeight = value;
            }
        }

        public string Status
        {
            get
            {
                return strStatus;
            }
            set
            {
                strStatus = value;
            }
        }
        
        /// <summary>
        /// Shares its name with its element type; the getter hands back the stored array reference
        /// itself, so element changes made through it are seen by every holder of that reference.
        /// </summary>
        public PODDetails[] PODDetails
        {
            get
            {
                return objPODDetails;
            }
            set
            {
                objPODDetails = value;
            }
        }
        
    }


    /// <summary>
    /// One proof-of-delivery or tracking event; unlike TrackResult, its fields have no
    /// initializers, so every property reads null until set.
    /// </summary>
    public class PODDetails
    {
        private string strLocation;
        private string strTimeStamp;
        private string strStatus;
        private string strPODDelvTime;

        public string Location
        {
            get
            {
                return strLocation;
            }
            set
            {
                strLocation = value;
            }
        }

        public string TimeStamp
        {
            get
            {
                return strTimeStamp;
            }
            set
            {
                strTimeStamp = value;
            }
        }

        /// <summary>
        /// This per-event Status is stored apart from TrackResult.Status; nothing here keeps the
        /// two in step.
        /// </summary>
        public string Status
        {
            get
            {
                return strStatus;
            }
            set
            {
                strStatus = value;
            }
        }

        /// <summary>
        /// PodTime reads and writes strPODDelvTime; the property name differs from its backing
        /// field.
        /// </summary>
        public string PodTime
        {
            get
            {
                return strPODDelvTime;
            }
            set
            {
                strPODDelvTime = value;
            }
        }
    }

    #endregion
}
