/*
 * Plain data holder for a contact type record: an integer ID, a name and a modification timestamp,
 * each exposed as a public read/write property over a private field, with no validation.
 */
using System;
using System.Xml.Serialization;

namespace BCSDemo.BdcContactType
{
    /// <summary>
    /// The attribute lets runtime serializers copy the three private fields directly.
    /// </summary>
    [Serializable]
    public class ContactType
    {
        private int _ContactTypeID;
        private string _Name;
        private DateTime _ModifiedDate;

        /// <summary>
        /// ContactTypeID
        /// </summary>
        public int ContactTypeID
        {
            get { return _ContactTypeID; }
            set { _ContactTypeID = value; }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// ModifiedDate
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return _ModifiedDate; }
            set { _ModifiedDate = value; }
        }
    }
}
