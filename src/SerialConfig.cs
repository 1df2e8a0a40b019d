/*
 * A property-grid model for a serial-line item, pairing connection settings with sample properties
 * that show custom editors and type converters. Every property is a plain get/set over a field.
 * CustomValue uses the nested CustomClassTypeConverter, so the grid shows a CustomClass as its
 * number and can expand it into its own properties.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;

namespace EmuLaunch
{
	class SerialConfig
	{

		bool theEnabled;
	        
	        [DefaultValue(true)]
	        [TypeConverterAttribute(typeof(YesNoTypeConverter))]
	        [Category("General")]
	        [Description("Indicates whether the item is enabled")]
		public bool Enabled
	        {
			get { return theEnabled; }
			set { theEnabled = value; }
		} 

		string theHost = "localhost";
	
		[DefaultValue("localhost")]
		[Description("Host to listen to accept connections from")]
		[Category("Connection")]
		public String Host
		{
			get
			{
				return theHost;
			}
			set
			{
				theHost = value;
			}
		}

		/// <summary>
		/// Has no initializer, so the port starts at 0 until it is set.
		/// </summary>
		ushort thePort;
		[DisplayName("TCPIP port")]
		[Description("Port to listen for connection")]
		[Category("Connection")]
		public ushort Port
		{
			get { return (thePort); }
			set { thePort = value; }
		}

		String theProcess = "";
		[DefaultValue("")]
		[Description("Process to start to listen for connection. It can be putty for instance.")]
		[Category("Connection")]
		public String Process
		{
			get
			{
				return theProcess;
			}
			set
			{
				theProcess = value;
			}
		}

		String theFileName;

		[Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
		[Category("Foo")]
		[FileNameEditor.Filter("Executable File|*.exe|All Files|*.*")]
		[FileNameEditor.Title("Select file to start")]
		[DefaultValue("")]
		[Description("Some filename. Illustrate Filename editor")]
		public String FileName
		{
			get
			{
				return theFileName;
			}
			set
			{
				theFileName = value;
			}
		}

		bool theCheckBox;

		[Editor(typeof(CheckBoxEditor), typeof(UITypeEditor))]
		[Category("Foo")]
		[DefaultValue(false)]
		[Description("Checkbox illustration")]
		public bool CheckBox
		{
			get
			{
				return theCheckBox;
			}
			set
			{
				theCheckBox = value;
			}
		}

		/// <summary>
		/// The attribute's 0u matches the uint field type, because DefaultValue compares by Equals
		/// and a boxed int 0 would not equal the value.
		/// </summary>
		uint theScsiId = 0;

		[TypeConverterAttribute(typeof(ScsiIdTypeConverter))]
		[Category("Foo")]
		[DefaultValue((object)0u)]
                [Description("SCSI Target ID")]
		public uint ScsiId
		{
			get
			{
				return theScsiId;
			}
			set
			{
				theScsiId = value;
			}
		}

		public class CustomClass
		{
			public CustomClass()
			{
				theValue = 0;
			}

			public CustomClass(int x)
			{
				theValue = x;
			}

			int theValue = 0;

			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public int Value
			{
				get
				{
					return theValue;
				}
				set
				{
					theValue = value;
				}
			}
		}

		/// <summary>
		/// Lets the grid show a CustomClass as text and expand it. ConvertTo turns a non-null value
		/// into its Value as a string, so CustomClass(7) shows as "7". Null values and other target
		/// types go to the base converter.
		/// </summary>
		public class CustomClassTypeConverter : TypeConverter
		{
		        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type t) 
			{
				    if (t == typeof(string) && value != null) 
				    {
					// Casts without a check, so a value other than a CustomClass throws.
					return (((CustomClass)value).Value.ToString());
				    }
				    return (base.ConvertTo(context, culture, value, t));
			}

			 /// <summary>
			 /// Returning true makes the grid draw an expand box. GetProperties then lists the
			 /// properties of the CustomClass type, filtered by the grid's attributes, regardless
			 /// of the value passed in.
			 /// </summary>
			 public override bool GetPropertiesSupported(ITypeDescriptorContext context) 
			{
     			 	return (true);
			 }

			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) 
			{
				return (TypeDescriptor.GetProperties(typeof(CustomClass), attributes));
			}

		}

		/// <summary>
		/// Starts null, so the converter's null check hands the value to the base converter until a
		/// CustomClass is assigned.
		/// </summary>
		CustomClass theCustomValue;

		[TypeConverterAttribute(typeof(CustomClassTypeConverter))]
		public CustomClass CustomValue
		{
			get
			{
				return theCustomValue;
			}
			set
			{
				theCustomValue = value;
			}
		}

		/// <summary>
		/// Starts at 512 so it equals its DefaultValue, which is boxed as uint for the same Equals
		/// comparison.
		/// </summary>
		uint theMemorySize = 512;
		[Category("System")]
		[DefaultValue((object)512u)]
		[Description("System Memory Size in Megabytes")]
		public uint MemorySize
		{
			get
			{
				return theMemorySize;
			}
			set
			{
				theMemorySize = value;
			}
		}
	}

}
