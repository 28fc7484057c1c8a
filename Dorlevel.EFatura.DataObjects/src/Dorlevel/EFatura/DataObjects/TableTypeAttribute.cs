/*
 * Marks a property as a database column for CreateParameters.
 */
using System;


namespace Dorlevel.EFatura.DataObjects
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class TableTypeAttribute : Attribute
    {
    }
}
