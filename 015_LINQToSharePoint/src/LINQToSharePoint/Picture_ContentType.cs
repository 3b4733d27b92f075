/*
 * Maps the Picture content type, a subclass of Document, to an entity exposing image columns such
 * as preview, size, dimensions, capture date, comments, keywords and thumbnail. Each property
 * pairs a backing field with a Column attribute: Storage names that field, Name gives the
 * SharePoint internal column, and FieldType gives the column kind. Every setter follows one
 * pattern. It compares with the stored value and, only on a difference, calls OnPropertyChanging
 * with the old value, stores the new one, then calls OnPropertyChanged with the property name.
 * Comments and PreviewImageURL are virtual, and the comments field is protected, so a subclass can
 * override them.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using Microsoft.SharePoint.Linq;

namespace LINQToSharePointDemo.ContentTypes
{
	/// <summary>
	/// Unlike the list-specific item classes, this ContentType attribute names no List, so the
	/// mapping is keyed by content type Name and Id alone. The DerivedEntityClass attribute names
	/// MyPictureLibraryPicture.
	/// </summary>
	[global::Microsoft.SharePoint.Linq.ContentTypeAttribute(Name="Picture", Id="0x010102")]
	[global::Microsoft.SharePoint.Linq.DerivedEntityClassAttribute(Type=typeof(MyPictureLibraryPicture))]
	public class Picture : global::LINQToSharePointDemo.ContentTypes.Document {
		
		private string _preview;
		
		private string _fileType;
		
		private string _pictureSize;
		
		private System.Nullable<int> _pictureWidth;
		
		private System.Nullable<int> _pictureHeight;
		
		private System.Nullable<System.DateTime> _datePictureTaken;
		
		protected string _comments;
		
		private string _selectionCheckbox;
		
		private string _name0;
		
		private string _requiredField;
		
		private string _keywords;
		
		private string _thumbnail;
		
		private string _webPreview;
		
		private string _previewImageURL;
		
		/// <summary>
		/// The constructor is empty because this type has no association fields to wire, unlike
		/// DepartmentsItem and EmployeesItem.
		/// </summary>
		public Picture() {
		}
		/// <summary>
		/// The Preview property maps to the PreviewOnForm column, not to the column named Preview.
		/// </summary>
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_preview", Name="PreviewOnForm", FieldType="Computed")]
		public string Preview {
			get {
				return this._preview;
			}
			set {
				if ((value != this._preview)) {
					this.OnPropertyChanging("Preview", this._preview);
					this._preview = value;
					this.OnPropertyChanged("Preview");
				}
			}
		}
		
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_fileType", Name="FileType", FieldType="Computed")]
		public string FileType {
			get {
				return this._fileType;
			}
			set {
				if ((value != this._fileType)) {
					this.OnPropertyChanging("FileType", this._fileType);
					this._fileType = value;
					this.OnPropertyChanged("FileType");
				}
			}
		}
		
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_pictureSize", Name="ImageSize", FieldType="Computed")]
		public string PictureSize {
			get {
				return this._pictureSize;
			}
			set {
				if ((value != this._pictureSize)) {
					this.OnPropertyChanging("PictureSize", this._pictureSize);
					this._pictureSize = value;
					this.OnPropertyChanged("PictureSize");
				}
			}
		}
		
		/// <summary>
		/// The ReadOnly flag exists only in the attribute. The setter does not check it and behaves
		/// like every other setter here.
		/// </summary>
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_pictureWidth", Name="ImageWidth", ReadOnly=true, FieldType="Integer")]
		public System.Nullable<int> PictureWidth {
			get {
				return this._pictureWidth;
			}
			set {
				// Nullable<int> uses lifted comparison: setting 640 over null raises both calls,
				// while setting 640 over 640 raises none.
				if ((value != this._pictureWidth)) {
					this.OnPropertyChanging("PictureWidth", this._pictureWidth);
					this._pictureWidth = value;
					this.OnPropertyChanged("PictureWidth");
				}
			}
		}
		
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_pictureHeight", Name="ImageHeight", ReadOnly=true, FieldType="Integer")]
		public System.Nullable<int> PictureHeight {
			get {
				return this._pictureHeight;
			}
			set {
				if ((value != this._pictureHeight)) {
					this.OnPropertyChanging("PictureHeight", this._pictureHeight);
					this._pictureHeight = value;
					this.OnPropertyChanged("PictureHeight");
				}
			}
		}
		
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_datePictureTaken", Name="ImageCreateDate", FieldType="DateTime")]
		public System.Nullable<System.DateTime> DatePictureTaken {
			get {
				return this._datePictureTaken;
			}
			set {
				// DateTime? equality compares only the underlying ticks. Two values with the same
				// ticks but a different Kind count as equal, so no notifications are raised.
				if ((value != this._datePictureTaken)) {
					this.OnPropertyChanging("DatePictureTaken", this._datePictureTaken);
					this._datePictureTaken = value;
					this.OnPropertyChanged("DatePictureTaken");
				}
			}
		}
		
		/// <summary>
		/// This property is virtual and backed by a protected field, so a derived class can
		/// override it or write _comments directly. A direct field write skips both change calls.
		/// </summary>
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_comments", Name="Comments", FieldType="Note")]
		public virtual string Comments {
			get {
				return this._comments;
			}
			set {
				if ((value != this._comments)) {
					this.OnPropertyChanging("Comments", this._comments);
					this._comments = value;
					this.OnPropertyChanged("Comments");
				}
			}
		}
		
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_selectionCheckbox", Name="SelectedFlag", ReadOnly=true, FieldType="Computed")]
		public string SelectionCheckbox {
			get {
				return this._selectionCheckbox;
			}
			set {
				if ((value != this._selectionCheckbox)) {
					this.OnPropertyChanging("SelectionCheckbox", this._selectionCheckbox);
					this._selectionCheckbox = value;
					this.OnPropertyChanged("SelectionCheckbox");
				}
			}
		}
		
		/// <summary>
		/// The property is named Name0 while its column is NameOrTitle, so LINQ queries must refer
		/// to Name0.
		/// </summary>
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_name0", Name="NameOrTitle", ReadOnly=true, FieldType="Computed")]
		public string Name0 {
			get {
				return this._name0;
			}
			set {
				if ((value != this._name0)) {
					this.OnPropertyChanging("Name0", this._name0);
					this._name0 = value;
					this.OnPropertyChanged("Name0");
				}
			}
		}
		
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_requiredField", Name="RequiredField", ReadOnly=true, FieldType="Computed")]
		public string RequiredField {
			get {
				return this._requiredField;
			}
			set {
				if ((value != this._requiredField)) {
					this.OnPropertyChanging("RequiredField", this._requiredField);
					this._requiredField = value;
					this.OnPropertyChanged("RequiredField");
				}
			}
		}
		
		/// <summary>
		/// Keywords is a Note column like Comments, but it is not virtual and its field is private,
		/// so subclasses cannot override it.
		/// </summary>
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_keywords", Name="Keywords", FieldType="Note")]
		public string Keywords {
			get {
				return this._keywords;
			}
			set {
				if ((value != this._keywords)) {
					this.OnPropertyChanging("Keywords", this._keywords);
					this._keywords = value;
					this.OnPropertyChanged("Keywords");
				}
			}
		}
		
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_thumbnail", Name="Thumbnail", ReadOnly=true, FieldType="Computed")]
		public string Thumbnail {
			get {
				return this._thumbnail;
			}
			set {
				if ((value != this._thumbnail)) {
					this.OnPropertyChanging("Thumbnail", this._thumbnail);
					this._thumbnail = value;
					this.OnPropertyChanged("Thumbnail");
				}
			}
		}
		
		/// <summary>
		/// WebPreview maps to the column actually named Preview, distinct from the Preview property
		/// above.
		/// </summary>
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_webPreview", Name="Preview", ReadOnly=true, FieldType="Computed")]
		public string WebPreview {
			get {
				return this._webPreview;
			}
			set {
				if ((value != this._webPreview)) {
					this.OnPropertyChanging("WebPreview", this._webPreview);
					this._webPreview = value;
					this.OnPropertyChanged("WebPreview");
				}
			}
		}
		
		/// <summary>
		/// The Url column is held as a plain string. The setter does no format checking, so any
		/// differing string is stored and reported as a change.
		/// </summary>
		[global::Microsoft.SharePoint.Linq.ColumnAttribute(Storage="_previewImageURL", Name="AlternateThumbnailUrl", FieldType="Url")]
		public virtual string PreviewImageURL {
			get {
				return this._previewImageURL;
			}
			set {
				if ((value != this._previewImageURL)) {
					this.OnPropertyChanging("PreviewImageURL", this._previewImageURL);
					this._previewImageURL = value;
					this.OnPropertyChanged("PreviewImageURL");
				}
			}
		}
	}
}
