using System;
using System.Collections.Generic;

namespace Dorlevel.EFatura.DataObjects.Repository
{
    /// <summary>
    /// SQL text plus its named parameters, exchanged with COM callers.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class EfExternalSql
    {
        List<EfSqlParameter> _parameterList;

        /// <summary>
        /// Generic lists cannot cross COM; COM callers use AddParameter.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public List<EfSqlParameter> ParameterList
        {
            get { return _parameterList; }
            set { _parameterList = value; }
        }

        public String SqlText { get; set; }

        public void AddParameter(EfSqlParameter parameter)
        {
            // The list stays null until the first add.
            if (_parameterList == null) _parameterList = new List<EfSqlParameter>();
            _parameterList.Add(parameter);
        }
    }
}
