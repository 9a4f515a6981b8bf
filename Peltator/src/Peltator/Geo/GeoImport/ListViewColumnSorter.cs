/*
 * Orders ListView items for column sorting. Compare takes the sort column's text, or the checked
 * state when the list shows checkboxes and column 0 is sorted. Two values compare numerically when
 * both parse as numbers, and case-insensitively as text otherwise. Ties are broken by each
 * following column in turn, and the result is kept, negated or replaced by 0 depending on Order.
 */
using Peltator.Geo.GeoImport;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Peltator.Geo.GeoImport
{
public class ListViewColumnSorter : IComparer
	{
		private int sortColumn;

		private SortOrder sortOrder;

		private Regex integerPattern;

		private Regex decimalPattern;

		public int SortColumn
		{
			get
			{
				return this.sortColumn;
			}
			set
			{
				this.sortColumn = value;
			}
		}

		public SortOrder Order
		{
			get
			{
				return this.sortOrder;
			}
			set
			{
				this.sortOrder = value;
			}
		}

		public ListViewColumnSorter()
		{
			this.sortColumn = 0;
			this.sortOrder = SortOrder.None;
			// This pattern accepts whole numbers only; values with a fractional part are left to
			// the decimal pattern.
			this.integerPattern = new Regex("^[-+]?[0-9]+$");
			// A fractional part with at least one digit is required, so ".5" and "-3.25" match but
			// "3." and "3" do not.
			this.decimalPattern = new Regex("^[-+]?([0-9]+)?(\\.[0-9]+)$");
		}

		public int Compare(object x, object y)
		{
			ListViewItem firstItem = (ListViewItem)x;
			ListViewItem secondItem = (ListViewItem)y;
			bool checkBoxes = firstItem.ListView.CheckBoxes;
			int result;
			// Checked states compare as the strings "False" and "True", so unchecked items come
			// first when ascending.
			if (checkBoxes && this.sortColumn == 0)
			{
				result = this.CompareValues(firstItem.Checked.ToString(), secondItem.Checked.ToString());
			}
			else
			{
				result = this.CompareValues(firstItem.SubItems[this.sortColumn].Text, secondItem.SubItems[this.sortColumn].Text);
			}
			if (result == 0)
			{
				result = this.CompareFollowingColumns(this.sortColumn, firstItem, secondItem);
			}
			if (this.sortOrder == SortOrder.Ascending)
			{
				return result;
			}
			if (this.sortOrder == SortOrder.Descending)
			{
				return -result;
			}
			// SortOrder.None makes every pair equal, leaving the items unordered by this comparer.
			return 0;
		}

		private int CompareValues(string first, string second)
		{
			Type type = typeof(string);
			if (this.TryGetNumericType(first, second, out type))
			{
				// The int marker still converts to Int64, so whole numbers beyond int range
				// compare correctly. The strings converted here are the originals, not the
				// separator-replaced copies, and they are parsed with the current culture.
				if (type == typeof(int))
				{
					return this.CompareNumbers<long>(Convert.ToInt64(first), Convert.ToInt64(second));
				}
				return this.CompareNumbers<double>(Convert.ToDouble(first), Convert.ToDouble(second));
			}
			else
			{
				return string.Compare(first, second, true);
			}
		}

		private int CompareNumbers<T>(T numA, T numB) where T : IComparable<T>
		{
			return numA.CompareTo(numB);
		}

		private bool TryGetNumericType(string first, string second, out Type numericType)
		{
			// The replacement affects only these local parameters, so the caller's strings stay
			// unchanged.
			first = first.Replace(Resources8.SeparatorSearch, Resources8.SeparatorReplace);
			second = second.Replace(Resources8.SeparatorSearch, Resources8.SeparatorReplace);
			if (this.integerPattern.IsMatch(first) && this.integerPattern.IsMatch(second))
			{
				numericType = typeof(int);
				return true;
			}
			// Text falls back when either value matches neither pattern. If both are numeric but
			// at least one is fractional, for example "3" and "2.5", they compare as doubles.
			if ((!this.integerPattern.IsMatch(first) && !this.decimalPattern.IsMatch(first)) || (!this.integerPattern.IsMatch(second) && !this.decimalPattern.IsMatch(second)))
			{
				numericType = typeof(string);
				return false;
			}
			numericType = typeof(double);
			return true;
		}

		/// <summary>
		/// Only columns to the right of the sorted one serve as tie-breakers, checked left to
		/// right. For example, a tie on column 1 tries columns 2, 3 and so on until one differs,
		/// and reaching the last column returns 0.
		/// </summary>
		private int CompareFollowingColumns(int column, ListViewItem first, ListViewItem second)
		{
			int nextColumn = column + 1;
			if (nextColumn >= first.ListView.Columns.Count)
			{
				return 0;
			}
			int result = this.CompareValues(first.SubItems[nextColumn].Text, second.SubItems[nextColumn].Text);
			if (result == 0)
			{
				return this.CompareFollowingColumns(nextColumn, first, second);
			}
			return result;
		}
	}
}
