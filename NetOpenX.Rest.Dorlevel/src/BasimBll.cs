/*
 * Renders several kinds of records as PDF bytes through a print object that the authenticated
 * kernel creates for the current company. Each print method reads its "dto" parameter and creates
 * a Basim. It sets PDFPath to the "Base64" tag, calls the matching design print call, and then
 * decodes whatever PDFPath holds as Base64 text. The create, read, update, patch and delete entry
 * points only return NotImplementedMethod. Every print object created is released in a finally
 * block, whether printing returned normally or threw.
 */
using System;
using NetOpenX.Rest.Core.Data;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Model.Custom;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Utils;
using NetOpenX50;
using static NetOpenX.Rest.Core.Helper.ErrorHelper;

namespace NetOpenX.Rest.Dorlevel
{
  public class BasimBll : BaseBll<Print>, IBaseBll<Print>
  {
    /// <summary>
    /// Written into PDFPath before each print call; afterwards the methods read PDFPath back and
    /// treat its contents as Base64-encoded PDF data.
    /// </summary>
    private const string PDF_TAG = "Base64";
    public BasimBll(TaskParams prms) : base(prms) { }
    
    #region Additional ComObjects Fetching
    
    /// <summary>
    /// This method and the five after it all return NotImplementedMethod, so only the printing
    /// methods below produce data.
    /// </summary>
    public TSelectData<Print> GetInternal()
    {
      return new TSelectData<Print>(ErrorCode.NotImplementedMethod);
    }
    
    public TResult<Print> GetInternalById()
    {
      return new TResult<Print>(ErrorCode.NotImplementedMethod);
    }
    
    public TResult<Print> PostInternal()
    {
      return new TResult<Print>(ErrorCode.NotImplementedMethod);
    }
    
    public TResult<Print> PutInternal()
    {
      return new TResult<Print>(ErrorCode.NotImplementedMethod);
    }
    #endregion
    
    #region Patch Functions
    public TResult<Print> PatchInternal()
    {
      return new TResult<Print>(ErrorCode.NotImplementedMethod);
    }
    #endregion
    
    #region Delete 
    public TResult<string> DeleteInternal()
    {
      return new TResult<string>(ErrorCode.NotImplementedMethod);
    }
    #endregion
    
    #region Setter/Execution Functions

    /// <summary>
    /// Prints a document chosen by document type, document number and customer code, using the
    /// given design number.
    /// </summary>
    public TResult<byte[]> ItemSlipsPrinting()
    {
      // The cast runs outside the try, so a "dto" of another type throws to the caller. A null dto
      // casts fine but then fails on the first member access inside the try, which reports
      // ComObjectFunctionFailed.
      var dto = (ItemSlipsPrintParam) Params.Get("dto");
      Basim basim = null;
      
      try
      {
        // Created inside the try so that a failure to create the print object is also reported as
        // ComObjectFunctionFailed.
        basim = Auth.NKernel.yeniBasim(Auth.NSirket);
        basim.PDFPath = PDF_TAG;
        basim.FaturaBasimDizaynNo(dto.DocumentType, dto.DocumentNumber, dto.CustomerCode, dto.DesignNumber);

        // An unassigned PDFPath gives an unsuccessful result carrying only a description, with no
        // error code and no exception.
        if (basim.PDFPath.isAssigned())
        {
          // Text that is not valid Base64 makes FromBase64String throw FormatException, which the
          // catch turns into ComObjectFunctionFailed.
          var resultBase64Bytes = Convert.FromBase64String(basim.PDFPath);
          return new TResult<byte[]> {IsSuccessful = true, Data = resultBase64Bytes};
        }
        
        return new TResult<byte[]>
          {IsSuccessful = false, Data = null, ErrorDesc = "Print-Base64 conversion failed."};
      }
      catch (Exception ex)
      {
        return new TResult<byte[]>(ErrorCode.ComObjectFunctionFailed, ex);
      }
      finally
      {
        // Runs on every exit path, including when basim is still null because yeniBasim threw.
        DisposeComObject(basim);
      }
    }

    /// <summary>
    /// Same flow as ItemSlipsPrinting, selecting the slip by its id and month.
    /// </summary>
    public TResult<byte[]> GLSlipsPrinting()
    {
      var dto = (GLSlipsPrintParam) Params.Get("dto");
      Basim basim = null;
      
      try
      {
        basim = Auth.NKernel.yeniBasim(Auth.NSirket);
        basim.PDFPath = PDF_TAG;
        basim.YevmiyeFisBasimDizaynNo(dto.GLSlipsId, dto.Month, dto.DesignNumber);

        if (basim.PDFPath.isAssigned())
        {
          var resultBase64Bytes = Convert.FromBase64String(basim.PDFPath);
          return new TResult<byte[]> {IsSuccessful = true, Data = resultBase64Bytes};
        }
        
        return new TResult<byte[]>
          {IsSuccessful = false, Data = null, ErrorDesc = "Print-Base64 conversion failed."};
      }
      catch (Exception ex)
      {
        return new TResult<byte[]>(ErrorCode.ComObjectFunctionFailed, ex);
      }
      finally
      {
        DisposeComObject(basim);
      }
    }

    public TResult<byte[]> CheckAndPNotesMainPrinting()
    {
      var dto = (CheckAndPNotesMainPrintParam) Params.Get("dto");
      Basim basim = null;
      
      try
      {
        basim = Auth.NKernel.yeniBasim(Auth.NSirket);
        basim.PDFPath = PDF_TAG;
        // Tip is nullable; when it has no value, .Value throws InvalidOperationException, which is
        // reported as ComObjectFunctionFailed.
        basim.CekSenetBasimDizaynNo(dto.Tip.Value, dto.BordroNo, dto.DesignNumber);
        
        if (basim.PDFPath.isAssigned())
        {
          var resultBase64Bytes = Convert.FromBase64String(basim.PDFPath);
          return new TResult<byte[]> {IsSuccessful = true, Data = resultBase64Bytes};
        }
        
        return new TResult<byte[]>
          {IsSuccessful = false, Data = null, ErrorDesc = "Print-Base64 conversion failed."};
      }
      catch (Exception ex)
      {
        return new TResult<byte[]>(ErrorCode.ComObjectFunctionFailed, ex);
      }
      finally
      {
        DisposeComObject(basim);
      }
    }
    
    /// <summary>
    /// Needs a second COM object: the kasa record is loaded first and then passed whole to
    /// KasaBasim, together with the design number and printing type.
    /// </summary>
    public TResult<byte[]> SafeDepositsPrinting()
    {
      var dto = (SafeDepositPrintParam) Params.Get("dto");
      Basim basim = null;
      Kasa kasa = null;
      
      try
      {
        basim = Auth.NKernel.yeniBasim(Auth.NSirket);
        kasa = Auth.NKernel.yeniKasa(Auth.NSirket);
        // Builds a filter from the sequence number, for example Sira 42 gives "SIRA=42". A second
        // kayitOku call with no arguments follows before the record is printed.
        kasa.kayitOku(TOkumaTipi.oltSiraNo, $"SIRA={dto.Sira}");
        kasa.kayitOku();
        basim.PDFPath = PDF_TAG;
        basim.KasaBasim(kasa, dto.DesignNumber, dto.PrintingType);

        if (basim.PDFPath.isAssigned())
        {
          var resultBase64Bytes = Convert.FromBase64String(basim.PDFPath);
          return new TResult<byte[]> {IsSuccessful = true, Data = resultBase64Bytes};
        }
        
        return new TResult<byte[]>
          {IsSuccessful = false, Data = null, ErrorDesc = "Print-Base64 conversion failed."};
      }
      catch (Exception ex)
      {
        return new TResult<byte[]>(ErrorCode.ComObjectFunctionFailed, ex);
      }
      finally
      {
        // Both objects are released even if either one is null; kasa is released before basim.
        DisposeComObject(kasa);
        DisposeComObject(basim);
      }
    }
    
    public TResult<byte[]> StatementsHeaderPrinting()
    {
      var dto = (StatementsHeaderPrintParam) Params.Get("dto");
      Basim basim = null;
      
      try
      {
        basim = Auth.NKernel.yeniBasim(Auth.NSirket);
        basim.PDFPath = PDF_TAG;
        // Prints a statement header by design, series and number, passing the names of the people
        // who prepared, confirmed and checked it.
        basim.DekontBasimDizaynNo(dto.DesignNumber, dto.Seri_No, dto.Dekont_No, dto.PersonPrepared, dto.PersonConfirmed,dto.PersonChecked);

        if (basim.PDFPath.isAssigned())
        {
          var resultBase64Bytes = Convert.FromBase64String(basim.PDFPath);
          return new TResult<byte[]> {IsSuccessful = true, Data = resultBase64Bytes};
        }
        
        return new TResult<byte[]>
          {IsSuccessful = false, Data = null, ErrorDesc = "Print-Base64 conversion failed."};
      }
      catch (Exception ex)
      {
        return new TResult<byte[]>(ErrorCode.ComObjectFunctionFailed, ex);
      }
      finally
      {
        DisposeComObject(basim);
      }
    }

    #endregion
  }
}
