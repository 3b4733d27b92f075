/*
 * Reads rows of the Person.ContactType table and maps each into a ContactType object. Both static
 * methods open their own connection from the shared constant, run a query, and copy ContactTypeID,
 * Name and ModifiedDate by turning each value into text and parsing it back. ReadItem fetches one
 * row by key; ReadList gathers every row.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace BCSDemo.BdcContactType
{
    public class ContactTypeService
    {
        private const string ConnectionString = "data source=.;initial catalog=AdventureWorks;user id=sa;password=<password>";

        public static ContactType ReadItem(int id)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                string sql = "select * from Person.ContactType where ContactTypeID = @ContactTypeId";
                SqlCommand cmd = new SqlCommand(sql,conn);
                // The id is bound as a parameter instead of being pasted into the SQL text.
                cmd.Parameters.AddWithValue("@ContactTypeId", id);
                conn.Open();
                SqlDataReader reader = cmd.ExecuteReader();
                // Only the first matching row is read; with no match, the connection is closed and
                // null is returned.
                if (reader.Read())
                {
                    ContactType contactType = new ContactType();
                    contactType.ContactTypeID = int.Parse(reader["ContactTypeID"].ToString());
                    contactType.Name = reader["Name"].ToString();
                    contactType.ModifiedDate = DateTime.Parse(reader["ModifiedDate"].ToString());
                    return contactType;
                }
            }
            return null;
        }
        public static IEnumerable<ContactType> ReadList()
        {
            List<ContactType> contactTypes = new List<ContactType>();
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                string sql = "select * from Person.ContactType";
                SqlCommand cmd = new SqlCommand(sql,conn);
                conn.Open();
                SqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    ContactType contactType = new ContactType();
                    contactType.ContactTypeID = int.Parse(reader["ContactTypeID"].ToString());
                    contactType.Name = reader["Name"].ToString();
                    contactType.ModifiedDate = DateTime.Parse(reader["ModifiedDate"].ToString());
                    contactTypes.Add(contactType);
                }
            }
            // An empty table yields an empty list, not null, and all rows are buffered before
            // returning.
            return contactTypes;
        }
    }
}
