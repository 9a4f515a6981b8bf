/*
 * Bundles a DataTable with a dictionary of string pairs. The dictionary is created empty in the
 * constructor and has a private setter, so callers fill it in place. ToString shows the table name
 * and the pair count, such as "Orders (3)".
 */
using System;
using System.Data;
using System.Collections.Generic;
using Peltator.Api.UI;

namespace Peltator.Api.Daba
{
    internal class FastTableLoadHold
    {
        #region Constructor

        public FastTableLoadHold(DataTable table)
        {
            Table = table;
            Expressions = new Dictionary<string, string>();
        }

        #endregion

        //
        // Properties
        //

        #region Properties

        internal DataTable Table { get; set; }
        internal Dictionary<string, string> Expressions { get; private set; }

        #endregion

        //
        // Methods
        //

        #region Methods

        public override string ToString()
        {
            return string.Format("{0} ({1})", Table.TableName, Expressions.Count);
        }

        #endregion
    }
}
