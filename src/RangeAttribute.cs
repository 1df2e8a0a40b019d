/*
 * Tags a property with untyped first and last bounds, stored as given without checking their types
 * or order.
 */
using System;

namespace EmuLaunch
{
	[AttributeUsage(AttributeTargets.Property)]
	internal class RangeAttribute : Attribute
	{
		private object theFirst;
		
		private object theLast;
		
		public RangeAttribute(object first, object last)
		{
			theFirst = first;
			theLast = last;
		}
		
		public object First
		{
			get
			{
				return theFirst;
			}
		}
		
		public object Last
		{
			get
			{
				return theLast;
			}
		}
	}
}
