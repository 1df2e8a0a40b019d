/*
 * Holds the editable settings of an emulated machine (model, CPU count, memory size, interval
 * clock frequency) for display in a Windows Forms property grid. The constructor fills a small
 * table of models whose CPU and memory ceilings combine with the license ceilings from an attached
 * LaunchProperties; the CPU and memory getters clamp their stored values to the smaller of the
 * two. The nested type converters build exclusive drop-down lists from the same ceilings by
 * casting the grid's context instance back to SystemProperties. A separate UITypeEditor edits an
 * integer property through a NumericUpDown bounded by a RangeAttribute.
 */
namespace EmuLaunch {
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Drawing.Design;
	using System.Globalization;

	class SystemProperties {

		private const uint DefaultNumCPUs = 1;
		public const uint DefaultMemorySize = 128;
		private const uint DefaultIntervalClockFreq = 1000;

		private SystemInfo theSystemInfo;
		private LaunchProperties theLaunchInfo;

		public SystemProperties() {
			AddSystemInfo("ds10", "AlphaServer DS10", 1, 8192);
			AddSystemInfo("ds20", "AlphaServer DS20", 2, 8192);
			AddSystemInfo("es40", "AlphaServer ES40", 4, 32768);
			// The default model is chosen by id only after all three models are registered;
			// selecting it earlier would find no entry and leave the model unset.
			SystemTypeId = "es40";               
		}

		#region System Info Stuff

		/// <summary>
		/// Both maps point at the same SystemInfo objects, so a model can be found by its id (used
		/// by SystemTypeId) or by its display name (used by SystemType).
		/// </summary>
		private Dictionary<string, SystemInfo> theSystemIdToInfoMap = new Dictionary<string, SystemInfo>();
		private Dictionary<string, SystemInfo> theSystemNameToInfoMap = new Dictionary<string, SystemInfo>();
		/// <summary>
		/// The list keeps insertion order, so the model drop-down shows names in the order the
		/// constructor registers them.
		/// </summary>
		private List<string> theSystemNames = new List<string>();

		private class SystemInfo {
			public string Id;
			public string Name;
			public uint MaxCPUs;
			public uint MaxMemory;

			public SystemInfo(string id, string name, uint cpus, uint mem) {
				Id = id;
				Name = name;
				MaxCPUs = cpus;
				MaxMemory = mem;
			}
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so every id and every name passed here must be
		/// unique.
		/// </summary>
		private void AddSystemInfo(string id, string name, uint cpus, uint mem) {
			SystemInfo aSystemInfo = new SystemInfo(id, name, cpus, mem);
			theSystemIdToInfoMap.Add(id, aSystemInfo);
			theSystemNameToInfoMap.Add(name, aSystemInfo);
			theSystemNames.Add(name);
		}

		#endregion System Info Stuff

		#region Type Converters

		private class NumCPUsTypeConverter : TypeConverter {
         private static uint[] values = { 1 };

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type t) {
				if (t == typeof(string))
					return true;
				return base.CanConvertFrom(context, t);
			}
	      public override bool CanConvertTo(ITypeDescriptorContext context, Type t) {
		      if (t == typeof(string))
			      return true;
		      return base.CanConvertTo(context, t);
	      }
	      /// <summary>
	      /// A string that parses as a uint comes back as that uint; anything else goes to the base
	      /// converter.
	      /// </summary>
	      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
		      uint i;
		      if (value.GetType() == typeof(string)&&uint.TryParse((string) value, out i))
			      return i;
		      return base.ConvertFrom(context, culture, value);
	      }
	      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type dt) {
		      return base.ConvertTo(context, culture, value, dt);
	      }
	     
				public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
					return true;
	      }
       	/// <summary>
       	/// Exclusive standard values mean the grid offers only the listed counts and no free
       	/// typing.
       	/// </summary>
       	public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) { 
				  return true;
				}
	      /// <summary>
	      /// Lists 1 up to the smaller ceiling: an ES40 (4 CPUs) with a license for 2 gives {1, 2}.
	      /// With no LaunchInfo, LicensedCPUs is 1, so only {1} is offered.
	      /// </summary>
	      public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
		      SystemProperties sys = (SystemProperties)context.Instance;
		      uint max = Math.Min(sys.LicensedCPUs, sys.MaxCPUs);
		      List<uint> theValues = new List<uint> ();
		      for (uint i = 1; i <= max; i++)
			      theValues.Add (i);

		      TypeConverter.StandardValuesCollection values = new TypeConverter.StandardValuesCollection (theValues);
		      return values;
	      }

      }

      private class MemoryTypeConverter : TypeConverter {
         /// <summary>
         /// Sizes in megabytes, kept ascending because GetStandardValues stops at the first entry
         /// above the ceiling.
         /// </summary>
         private static uint[] Values = {128, 256, 512, 768, 1024,
                                         6*256, 2048, 3*1024, 4096, 6*1024,
                                         8192, 10*1024, 12*1024, 14*1024,
                                         16384, 20*1024, 24*1024, 28*1024,
                                         32768, 48*1024, 64*1024};     
      	public override bool CanConvertFrom(ITypeDescriptorContext context, Type t) {
				 if (t == typeof(string))
					return true;
				 return base.CanConvertFrom(context, t);
				}
      public override bool CanConvertTo(ITypeDescriptorContext context, Type t) {
	      if (t == typeof(string))
		      return true;
	      return base.CanConvertTo(context, t);
      }
      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
	      uint i;
	      if (value.GetType() == typeof(string)&&uint.TryParse((string) value, out i))
		    return i;
	      return base.ConvertFrom(context, culture, value);
      }
      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type dt) {
	      return base.ConvertTo(context, culture, value, dt);
      }
     

      public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
	      return true;
      }
	  public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
	      return true;
	  }
      /// <summary>
      /// Example: a DS10 (8192) with a license for 4096 lists 128 through 4096, nine entries. With
      /// no LaunchInfo the ceiling is 1, every entry exceeds it, and the list is empty.
      /// </summary>
      public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
	      SystemProperties sys = (SystemProperties)context.Instance;
					uint max = Math.Min (sys.LicensedMemory, sys.MaxMemory);
	      List<uint> theValues = new List<uint> ();
					for (uint i = 0; i < Values.Length && Values[i] <= max; i++)
		        theValues.Add(Values[i]);

					TypeConverter.StandardValuesCollection values = new TypeConverter.StandardValuesCollection (theValues);
					return values;
      }

    }

		/// <summary>
		/// No conversion overrides are needed because SystemType is itself a string; the exclusive
		/// list is the registered names.
		/// </summary>
		private class SystemNameConverter : TypeConverter {
			public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
				List<string> theValues = (context.Instance as SystemProperties).theSystemNames;
				TypeConverter.StandardValuesCollection values = new TypeConverter.StandardValuesCollection(theValues);
				return values;
			}
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
				return true;
			}
			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
				return true;
			}
		}

		#endregion Type Converters

		#region Properties

		private uint theNumCPUs = DefaultNumCPUs;

		[Category("CPU")]
		[Description("The number of CPUs in the system")]
		[TypeConverter(typeof(NumCPUsTypeConverter))]
		[DefaultValue((object)DefaultNumCPUs)]
		public uint NumCPUs {
			// Clamping writes back into the field, so a lowered ceiling permanently lowers the
			// stored count. Set 4 with a license for 2, and the stored value stays 2 even after
			// the license later allows 4.
			get {
				if (theNumCPUs > MaxCPUs)
					theNumCPUs = MaxCPUs;
				if (theNumCPUs > LicensedCPUs)
					theNumCPUs = LicensedCPUs;
				return theNumCPUs;
			}
		   // The setter does not check ceilings; limits apply only on the next read.
		   set {
				theNumCPUs = value;
			}
		}

		private uint theMemorySize = DefaultMemorySize;

		[Category("Memory")]
		[Description("The system memory size in Megabytes")]
		[TypeConverter(typeof(MemoryTypeConverter))]
		[DefaultValue((object)DefaultMemorySize)]
		public uint MemorySize {
			// The clamped size need not be one of the drop-down sizes; with no LaunchInfo it
			// becomes 1.
			get { 
				if (theMemorySize > MaxMemory)
					theMemorySize = MaxMemory; 
				if (theMemorySize > LicensedMemory)
					theMemorySize = LicensedMemory;
				return theMemorySize;
			}
		   set {
				theMemorySize = value;
			}
		}

		[Category("System")]
		[Description("Emulated system type.")]
		[TypeConverter(typeof(SystemNameConverter))]
		public string SystemType {
			get {
				if (theSystemInfo == null)
					return "";
				return theSystemInfo.Name;
			}
			// Unknown names are ignored and the current model is kept. Changing the model does not
			// reset CPUs or memory; they are clamped on their next read.
			set {
				if (theSystemNameToInfoMap.ContainsKey(value))
					theSystemInfo= theSystemNameToInfoMap[value];
			}
		}

		[Category("System")]
		[Description("Emulated system type identifier.")]
		[ReadOnly(true)]
      public string SystemTypeId {
			get {
				if (theSystemInfo == null)
					return "";
				return theSystemInfo.Id;
			}
			// Hidden from editing in the grid, but code can still select a model by id; unknown
			// ids are ignored.
			set {
				if (theSystemIdToInfoMap.ContainsKey(value))
					theSystemInfo = theSystemIdToInfoMap[value];
			}
		}

		private uint theIntervalClockFreq = DefaultIntervalClockFreq;

		[Category("System")]
		[DisplayName("Interval Clock Frequency")]
		[Description("Frequency of the timer interrupt (Hz). Do not change unless you know what you are doing.")]
	   [DefaultValue((object)DefaultIntervalClockFreq)]
		public uint IntervalClockFreq {
			get {
				return theIntervalClockFreq;
			}
		   set {
				theIntervalClockFreq = value;
			}
		}

		[Category("CPU")]
		[Description("Maximal number of the CPUs supported by the emulated system.")]
		[ReadOnly(true)]
		[Browsable(false)]
		public uint MaxCPUs {
			// Hidden from the grid, but read by the NumCPUs getter and the CPU converter; without
			// a model the ceiling is 1.
			get {
				if (theSystemInfo == null)
					return 1;
				return theSystemInfo.MaxCPUs;
			}
		}

		[Category("Memory")]
		[Description("Maximal memory size supported by the emulated system.")]
		[ReadOnly(true)]
		[Browsable(false)]
		public uint MaxMemory {
			get {
				if (theSystemInfo == null)
					return 1;
				return theSystemInfo.MaxMemory;
			}
		}

		[Browsable(false)]
		public LaunchProperties LaunchInfo {
			get { return theLaunchInfo; }
			set { theLaunchInfo = value; }
		}

		[Category("CPU")]
		[Description("Maximal number of CPUs allowed by the product license.")]
		[ReadOnly(true)]
		public uint LicensedCPUs {
			// Without LaunchInfo this returns 1, which caps both NumCPUs and the CPU list at a
			// single CPU.
			get {
				if (theLaunchInfo == null)
					return 1;
				return theLaunchInfo.MaxCPUs;
			}
		}

		[Category("Memory")]
		[Description("Maximal memory size allowed by the product license.")]
		[ReadOnly(true)]
		public uint LicensedMemory {
			// Same fallback of 1 as LicensedCPUs; since the smallest listed size is 128, no memory
			// size is offered until LaunchInfo is set.
			get {
				if (theLaunchInfo == null)
					return 1;
				return theLaunchInfo.MaxMemory;
			}
		}
      #endregion Properties

	}

	class NumericUpDownEditor : UITypeEditor {

		/// <summary>
		/// These bounds are overwritten only when a RangeAttribute is found, so an instance keeps
		/// the last bounds it read.
		/// </summary>
		private int theMinimum = 0;
		private int theMaximum = 100;

		public NumericUpDownEditor() {
		}

		/// <summary>
		/// Editing is offered only when there is an object instance behind the property.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;
			return UITypeEditorEditStyle.None;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
			return false;
		}

		[RefreshProperties(RefreshProperties.All)]
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			if (context == null || context.Instance == null || provider == null)
				return value;

			// The attribute's First and Last are cast to int to become the control's bounds.
			RangeAttribute ra = context.PropertyDescriptor.Attributes[typeof(RangeAttribute)] as RangeAttribute;
			if (ra != null) {
				theMinimum = (int) ra.First;
				theMaximum = (int) ra.Last;
			}

			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
				return null;

			NumericUpDown ctl = new NumericUpDown();
			ctl.Minimum = theMinimum;
			ctl.Maximum = theMaximum;
			ctl.Increment = 1;
			// The value must be a boxed uint, or the unboxing cast throws. It is clamped because
			// NumericUpDown rejects a Value outside Minimum..Maximum; 150 with a range of 0..100
			// becomes 100.
			int val = (int)(uint)value;
			if (val > theMaximum)
				val = theMaximum;
			if (val < theMinimum)
				val = theMinimum;
			ctl.Value = val;

			// DropDownControl returns only after the drop-down closes, so the control's final
			// value is read after it.
			edSvc.DropDownControl(ctl);

			return Convert.ToUInt32(ctl.Value);
		}
	}

}
