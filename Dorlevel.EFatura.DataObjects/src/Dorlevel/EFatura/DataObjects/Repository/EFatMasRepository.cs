using System;
using System.Collections.Generic;
using Dorlevel.EFatura.DataObjects.Entity;
using System.Data.Common;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Data;

namespace Dorlevel.EFatura.DataObjects.Repository
{
    [ComVisible(true)]
    public class EFatMasRepository : BaseRepository
    {
        /// <summary>
        /// Headers queued by AddEFatMas and written by Save or SaveWithTransaction. The list is
        /// cleared only after every queued header has been written. After a failure it still holds
        /// them all, so a second call inserts them all again.
        /// </summary>
        private readonly List<TBLEFATMAS> _efatMasList;
        
        public EFatMasRepository()
        {
            _efatMasList = new List<TBLEFATMAS>();
        }

        /// <summary>
        /// Only queues the header; nothing reaches the database until Save or SaveWithTransaction.
        /// The same object added twice is inserted twice.
        /// </summary>
        public void AddEFatMas(TBLEFATMAS efatmas)
        {
            _efatMasList.Add(efatmas);
        }

        /// <summary>
        /// Writes every queued header in one ReadCommitted transaction, together with its line
        /// items, line taxes, line notes, deliveries, header taxes and notes. Any exception rolls
        /// back all headers of this call and is rethrown.
        /// </summary>
        public void Save()
        {
            using (DbConnection connection = CreateConnection())
            {
                connection.Open();
                using (DbTransaction transaction = connection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                      try
                      {
                          // One command, bound to the transaction, serves every insert. Each step
                          // therefore sets its own CommandText and builds its own parameters
                          // before executing.
                          DbCommand cmd = connection.CreateCommand();
                          cmd.Transaction = transaction;
                    
                       foreach (TBLEFATMAS item in _efatMasList)
                        {
                          
                            cmd.CommandText = SqlStrings.InsertEFatMas;
                            // The returned parameter carries the key generated for this header
                            // back after ExecuteNonQuery.
                            DbParameter oPar = item.CreateParameters(cmd, "INCKEYNO"); FixCommand(cmd, false);
                            cmd.ExecuteNonQuery();
           
                            int inckeyno;
                            // The key must be read here, before any child insert, because every
                            // child row takes it as EFATMASINC. A value that does not parse as an
                            // integer leaves 0.
                            int.TryParse(oPar.Value.ToString(), out inckeyno);

                            item.INCKEYNO = inckeyno;


                            if (item.TblEfatKalems != null)
                            {
                                foreach (TBLEFATKALEM tblKalemItem in item.TblEfatKalems)
                                {
                                    tblKalemItem.EFATMASINC = item.INCKEYNO;
                                    cmd.CommandText = SqlStrings.InserEFatKalem;
                                    tblKalemItem.CreateParameters(cmd); FixCommand(cmd, false);
                                    cmd.ExecuteNonQuery();
  

                                    // These tables are optional. The existence check picks the SQL
                                    // Server or Oracle query by the command type, and when the
                                    // table is missing these rows are skipped without error. The
                                    // check is repeated for every line item.
                                    if (tblKalemItem.TblEfatKalemTaxes != null && IfTableExists(cmd is SqlCommand ? SqlStrings.CheckTblEFatKalemTax : SqlStrings.CheckTblEFatKalemTaxOra))
                                    {
                                        foreach (var kalemTaxItem in tblKalemItem.TblEfatKalemTaxes)
                                        {
                                            kalemTaxItem.EFATMASINC = item.INCKEYNO;
                                            cmd.CommandText = SqlStrings.InsertEFatKalemTax;
                                            kalemTaxItem.CreateParameters(cmd); FixCommand(cmd, false);
                                 
                                            cmd.ExecuteNonQuery();
                                          
                                        }
                                    }



                                    if (tblKalemItem.TblEfatKalemNotes != null && IfTableExists(cmd is SqlCommand ? SqlStrings.CheckTblEfatKalemNotes : SqlStrings.CheckTblEfatKalemNotesOra))
                                    {
                                        foreach (TBLEFATKALEMNOTES noteItem in tblKalemItem.TblEfatKalemNotes)
                                        {
                                            noteItem.EFATMASINC = item.INCKEYNO;
                                            cmd.CommandText = SqlStrings.InserEfatKalemNote;
                                            noteItem.CreateParameters(cmd, "INCKEYNO"); FixCommand(cmd, false);
                                            cmd.ExecuteNonQuery();
                                        }
                                    }


                                    if (tblKalemItem.EfatKalemDeliveries != null && IfTableExists(cmd is SqlCommand ? SqlStrings.CheckTblEfatKalemDelivery : SqlStrings.CheckTblEfatKalemDeliveryOra))
                                    {
                                        foreach (var item2 in tblKalemItem.EfatKalemDeliveries)
                                        {
                                            item2.EFATMASINC = item.INCKEYNO;
                                            cmd.CommandText = SqlStrings.InsertKalemDelivery;
                                            item2.CreateParameters(cmd);FixCommand(cmd,false);
                                            cmd.ExecuteNonQuery();  
                                       
                                        }
                                    }
                                }
                            }


                           
                            // Header taxes and header notes are written only after all line items
                            // of this header.
                            if (item.TblEfatMasTaxes != null && IfTableExists(cmd is SqlCommand ? SqlStrings.CheckTblEFatMasTax : SqlStrings.CheckTblEFatMasTaxOra))
                            {
                              foreach(var itemMasTax in item.TblEfatMasTaxes)  
                              {
                                  itemMasTax.EFATMASINC = item.INCKEYNO;
                                  cmd.CommandText = SqlStrings.InsertEFatMasTax;
                                  itemMasTax.CreateParameters(cmd);FixCommand(cmd,false);
                                  cmd.ExecuteNonQuery();
                                  
                              }
                            }

                      

                            // Header notes have no table check, so their table must exist whenever
                            // TblEfatNotes is not null.
                            if (item.TblEfatNotes != null)
                            {
                                foreach (TBLEFATNOTES noteItem in item.TblEfatNotes)
                                {
                                    noteItem.EFATMASINC = item.INCKEYNO;
                                    cmd.CommandText = SqlStrings.InserEfatNote;
                                    noteItem.CreateParameters(cmd);FixCommand(cmd,false);
                                    cmd.ExecuteNonQuery();
                                }
                            }

                      
                             // Runs inside the same transaction after this header's rows, so a
                             // failure here also rolls back everything written in this call.
                             ExecuteExternalSqls(cmd, item);                   


                        }
                        transaction.Commit();
                        // Cleared only after Commit succeeds, so a failed save leaves every header
                        // queued.
                        _efatMasList.Clear();
                    }
                    catch (Exception) {
                        transaction.Rollback();
                        throw;
                    }
                    finally 
                    { 
                        // The connection is closed while the transaction is still in scope; the
                        // using blocks then dispose both.
                        if(connection.State==ConnectionState.Open)
                            connection.Close();
                    }
                }
        }
 }

        /// <summary>
        /// Writes the same hierarchy as Save, but through the caller's command. The caller owns the
        /// connection, the transaction, commit and rollback, and cmd must already carry its
        /// Transaction. Not exposed to COM.
        /// </summary>
        [ComVisible(false)]
        public void SaveWithTransaction(DbCommand cmd)
        {
            // There is no try block here. An exception leaves the list uncleared and passes to the
            // caller, which decides whether to roll back.
            foreach (TBLEFATMAS item in _efatMasList)
            {

                cmd.CommandText = SqlStrings.InsertEFatMas;
                DbParameter oPar = item.CreateParameters(cmd, "INCKEYNO"); FixCommand(cmd, false);
                cmd.ExecuteNonQuery();

                int inckeyno;
                int.TryParse(oPar.Value.ToString(), out inckeyno);

                item.INCKEYNO = inckeyno;


                if (item.TblEfatKalems != null)
                {
                    foreach (TBLEFATKALEM tblKalemItem in item.TblEfatKalems)
                    {
                        tblKalemItem.EFATMASINC = item.INCKEYNO;
                        cmd.CommandText = SqlStrings.InserEFatKalem;
                        tblKalemItem.CreateParameters(cmd); FixCommand(cmd, false);
                        cmd.ExecuteNonQuery();


                        if (tblKalemItem.TblEfatKalemTaxes != null && IfTableExists(cmd is SqlCommand ? SqlStrings.CheckTblEFatKalemTax : SqlStrings.CheckTblEFatKalemTaxOra))
                        {
                            foreach (var kalemTaxItem in tblKalemItem.TblEfatKalemTaxes)
                            {
                                kalemTaxItem.EFATMASINC = item.INCKEYNO;
                                cmd.CommandText = SqlStrings.InsertEFatKalemTax;
                                kalemTaxItem.CreateParameters(cmd); FixCommand(cmd, false);

                                cmd.ExecuteNonQuery();

                            }
                        }



                        if (tblKalemItem.TblEfatKalemNotes != null && IfTableExists(cmd is SqlCommand ? SqlStrings.CheckTblEfatKalemNotes : SqlStrings.CheckTblEfatKalemNotesOra))
                        {
                            foreach (TBLEFATKALEMNOTES noteItem in tblKalemItem.TblEfatKalemNotes)
                            {
                                noteItem.EFATMASINC = item.INCKEYNO;
                                cmd.CommandText = SqlStrings.InserEfatKalemNote;
                                noteItem.CreateParameters(cmd, "INCKEYNO"); FixCommand(cmd, false);
                                cmd.ExecuteNonQuery();
                            }
                        }

                            
                        if (tblKalemItem.EfatKalemDeliveries != null && IfTableExists(cmd is SqlCommand ? SqlStrings.CheckTblEfatKalemDelivery : SqlStrings.CheckTblEfatKalemDeliveryOra))
                        {
                            foreach (var item2 in tblKalemItem.EfatKalemDeliveries)
                            {
                                item2.EFATMASINC = item.INCKEYNO;
                                cmd.CommandText = SqlStrings.InsertKalemDelivery;
                                item2.CreateParameters(cmd, "INCKEYNO"); FixCommand(cmd, false);
                                cmd.ExecuteNonQuery();

                            }
                        }
                    }
                }


                if (item.TblEfatMasTaxes != null && IfTableExists(cmd is SqlCommand ? SqlStrings.CheckTblEFatMasTax : SqlStrings.CheckTblEFatMasTaxOra))
                {
                    foreach (var itemMasTax in item.TblEfatMasTaxes)
                    {
                        itemMasTax.EFATMASINC = item.INCKEYNO;
                        cmd.CommandText = SqlStrings.InsertEFatMasTax;
                        itemMasTax.CreateParameters(cmd); FixCommand(cmd, false);
                        cmd.ExecuteNonQuery();

                    }
                }



                if (item.TblEfatNotes != null)
                {
                    foreach (TBLEFATNOTES noteItem in item.TblEfatNotes)
                    {
                        noteItem.EFATMASINC = item.INCKEYNO;
                        cmd.CommandText = SqlStrings.InserEfatNote;
                        noteItem.CreateParameters(cmd); FixCommand(cmd, false);
                        cmd.ExecuteNonQuery();
                    }
                }


                 

            }

            // Reached only when every insert succeeded. The caller may still roll back afterwards,
            // and by then the list is already empty.
            _efatMasList.Clear();
        }

       
    }

  

   
}
