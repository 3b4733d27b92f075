/*
 * Maps items of the Departments list to a LINQ to SharePoint entity with two column properties and
 * a one-to-many link to Employees items. Each column setter calls the inherited OnPropertyChanging
 * and OnPropertyChanged only when the new value differs from the stored one. The constructor wires
 * the employee set's events, so adding or removing an employee also updates that employee's
 * reference back to this department.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;
using Microsoft.SharePoint.Linq;

namespace LINQToSharePointDemo.ContentTypes
{
	[global::Microsoft.SharePoint.Linq.ContentTypeAttribute(List="Departments", Name="Item", Id="0x01")]
	public class DepartmentsItem : global::LINQToSharePointDemo.ContentTypes.Item {
		
		private System.Nullable<double> _departmentID;
		
		private string _departmentLocation;

		/// <summary>
		/// The set must exist and have its handlers attached before any employee is added. The Sync
		/// handler is what keeps each employee's DepartmentID pointing back here.
		/// </summary>
		public DepartmentsItem()
		{
			this._employeesItem = new EntitySet<EmployeesItem>();
			this._employeesItem.OnSync += this.OnEmployeesItemSync;
			this._employeesItem.OnChanged += this.OnEmployeesItemChanged;
			this._employeesItem.OnChanging += this.OnEmployeesItemChanging;
		}
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_departmentID", Name="Department_x0020_ID", Required=true, FieldType="Number")]
		public System.Nullable<double> DepartmentID {
			get {
				return this._departmentID;
			}
			set {
				// Nullable comparison is lifted: setting 5 over 5 raises nothing, while setting
				// null over 5 raises both calls. The old value is passed to OnPropertyChanging
				// before it is overwritten.
				if ((value != this._departmentID)) {
					this.OnPropertyChanging("DepartmentID", this._departmentID);
					this._departmentID = value;
					this.OnPropertyChanged("DepartmentID");
				}
			}
		}
		
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_departmentLocation", Name="Department_x0020_Location", FieldType="Text")]
		public string DepartmentLocation {
			get {
				return this._departmentLocation;
			}
			set {
				if ((value != this._departmentLocation)) {
					this.OnPropertyChanging("DepartmentLocation", this._departmentLocation);
					this._departmentLocation = value;
					this.OnPropertyChanged("DepartmentLocation");
				}
			}
		}
		private EntitySet<EmployeesItem> _employeesItem;
		
		/// <summary>
		/// This is a read-only backward association, so the link is stored in the Employees list's
		/// Department_x0020_ID lookup column. This set collects the employees that point here.
		/// </summary>
		[global::Microsoft.SharePoint.Linq.AssociationAttribute(Name="Department_x0020_ID", Storage="_employeesItem", ReadOnly=true, List="Employees", MultivalueType=AssociationType.Backward)]
		public EntitySet<EmployeesItem> EmployeesItem {
			get {
				return this._employeesItem;
			}
			set {
				// The field is never replaced. The value is passed to Assign on the existing set,
				// so the handlers attached in the constructor stay attached.
				this._employeesItem.Assign(value);
			}
		}
		
		private void OnEmployeesItemChanging(object sender, EventArgs e)
		{
			// A clone of the set is passed as the old value, capturing its contents at the moment
			// the change begins.
			this.OnPropertyChanging("EmployeesItem", this._employeesItem.Clone());
		}
		
		private void OnEmployeesItemChanged(object sender, EventArgs e)
		{
			this.OnPropertyChanged("EmployeesItem");
		}
		
		private void OnEmployeesItemSync(object sender, AssociationChangedEventArgs<EmployeesItem> e)
		{
			// An Added state points the employee at this department, and any other state clears
			// its reference.
			if ((AssociationChangedState.Added == e.State))
			{
				e.Item.DepartmentID = this;
			}
			else
			{
				e.Item.DepartmentID = null;
			}
		}
	}
}
