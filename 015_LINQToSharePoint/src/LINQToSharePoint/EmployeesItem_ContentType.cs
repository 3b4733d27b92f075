/*
 * Maps items of the Employees list to an entity with three column properties and a single-valued
 * lookup to a Departments item. Each column setter compares against the stored value and calls the
 * inherited change methods only on a real change. The department reference is held in an EntityRef
 * whose events the constructor wires. Setting the reference raises DepartmentID notifications. Its
 * Sync handler adds this employee to, or removes it from, the department's EmployeesItem set,
 * mirroring how DepartmentsItem updates the employee side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.SharePoint.Linq;

namespace LINQToSharePointDemo.ContentTypes
{
	[global::Microsoft.SharePoint.Linq.ContentTypeAttribute(List="Employees", Name="Item", Id="0x01")]
	public class EmployeesItem : global::LINQToSharePointDemo.ContentTypes.Item {
		
		private System.Nullable<double> _employeeNumber;
		
		private string _lastName;
		
		private string _designation;

		/// <summary>
		/// The handlers are attached here so that even the first SetEntity call keeps the
		/// department's employee set in step.
		/// </summary>
		public EmployeesItem()
		{
			this._departmentID = new EntityRef<DepartmentsItem>();
			this._departmentID.OnSync += this.OnDepartmentIDSync;
			this._departmentID.OnChanged += this.OnDepartmentIDChanged;
			this._departmentID.OnChanging += this.OnDepartmentIDChanging;
		}
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_employeeNumber", Name="Employee_x0020_Number", Required=true, FieldType="Number")]
		public System.Nullable<double> EmployeeNumber {
			get {
				return this._employeeNumber;
			}
			set {
				if ((value != this._employeeNumber)) {
					this.OnPropertyChanging("EmployeeNumber", this._employeeNumber);
					this._employeeNumber = value;
					this.OnPropertyChanged("EmployeeNumber");
				}
			}
		}
		
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_lastName", Name="Last_x0020_Name", FieldType="Text")]
		public string LastName {
			get {
				return this._lastName;
			}
			set {
				// String != compares contents, so assigning an equal but separate string instance
				// raises no notifications.
				if ((value != this._lastName)) {
					this.OnPropertyChanging("LastName", this._lastName);
					this._lastName = value;
					this.OnPropertyChanged("LastName");
				}
			}
		}
		
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_designation", Name="Designation", FieldType="Text")]
		public string Designation {
			get {
				return this._designation;
			}
			set {
				if ((value != this._designation)) {
					this.OnPropertyChanging("Designation", this._designation);
					this._designation = value;
					this.OnPropertyChanged("Designation");
				}
			}
		}
		private EntityRef<DepartmentsItem> _departmentID;
		
		/// <summary>
		/// This is a single-valued lookup stored in this list's Department_x0020_ID column, where
		/// _x0020_ encodes a space. The same column name is what ties it to
		/// DepartmentsItem.EmployeesItem.
		/// </summary>
		[global::Microsoft.SharePoint.Linq.AssociationAttribute(Name="Department_x0020_ID", Storage="_departmentID", List="Departments", MultivalueType=AssociationType.Single)]
		public DepartmentsItem DepartmentID {
			get {
				return this._departmentID.GetEntity();
			}
			set {
				// SetEntity goes through the EntityRef rather than a plain field, which is what
				// fires the Changing, Changed and Sync handlers wired in the constructor.
				this._departmentID.SetEntity(value);
			}
		}
		
		private void OnDepartmentIDChanging(object sender, EventArgs e)
		{
			this.OnPropertyChanging("DepartmentID", this._departmentID.Clone());
		}
		
		private void OnDepartmentIDChanged(object sender, EventArgs e)
		{
			this.OnPropertyChanged("DepartmentID");
		}
		
		private void OnDepartmentIDSync(object sender, AssociationChangedEventArgs<DepartmentsItem> e)
		{
			// An Added state puts this employee into the department's set, and any other state
			// removes it from that set.
			if ((AssociationChangedState.Added == e.State))
			{
				e.Item.EmployeesItem.Add(this);
			}
			else
			{
				e.Item.EmployeesItem.Remove(this);
			}
		}
	}
}
