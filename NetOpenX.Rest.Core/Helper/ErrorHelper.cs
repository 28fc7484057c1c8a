/*
 * Maps each error code to the user message sent with it. TResult and TSelectData store the code's
 * name and this message. A code with no entry falls back to its member name.
 */
using System.Collections.Generic;

namespace NetOpenX.Rest.Core.Helper
{
    /// <summary>
    /// Error codes the service answers with, and their user messages.
    /// </summary>
    public static class ErrorHelper
    {
        /// <summary>Error codes a business class can return.</summary>
        public enum ErrorCode
        {
            /// <summary>
            /// Values are implicit, counted from 0 in declaration order, so inserting a member
            /// renumbers those after it. The result classes carry the name, so renaming a member
            /// changes what callers receive.
            /// </summary>
            CekSen_Del_Error,
            ComObjectFunctionFailed,
            DorlevelError,
            E102,
            E103,
            ERR_DORLEVEL,
            ERR_GNRL_PREPARE,
            ERR_NOTSUPPORTED,
            ERR_SERVICE_NOT_FOUND,
            Error_107010,
            Error_108001,
            GeneralSql,
            Model_To_Com_Error,
            NESNE_OLUSTURULAMADI,
            NotImplementedMethod,
            NotInserted,
            NotPatched,
            Pager_Script_Index_Error,
            QUERY_ERROR,
            RESPONSE_IS_FAILED,
            UNSUPPORTED_METHOD,
            UnableToEstablishSqlConnection
        }

        /// <summary>
        /// Several codes share one message: E102 and NotInserted, E103 and ERR_NOTSUPPORTED, and
        /// DorlevelError, ERR_DORLEVEL and Error_107010.
        /// </summary>
        private static readonly Dictionary<ErrorCode, string> Descriptions = new Dictionary<ErrorCode, string>
        {
            { ErrorCode.CekSen_Del_Error, "Çek/senet kaydı silinemedi." },
            { ErrorCode.ComObjectFunctionFailed, "NetOpenX nesnesinin işlevi başarısız oldu." },
            { ErrorCode.DorlevelError, "İşlem sırasında hata oluştu." },
            { ErrorCode.E102, "Kayıt eklenemedi." },
            { ErrorCode.E103, "Bu işlem desteklenmiyor." },
            { ErrorCode.ERR_DORLEVEL, "İşlem sırasında hata oluştu." },
            { ErrorCode.ERR_GNRL_PREPARE, "İstek hazırlanırken hata oluştu." },
            { ErrorCode.ERR_NOTSUPPORTED, "Bu işlem desteklenmiyor." },
            { ErrorCode.ERR_SERVICE_NOT_FOUND, "Servis bulunamadı." },
            { ErrorCode.Error_107010, "İşlem sırasında hata oluştu." },
            { ErrorCode.Error_108001, "Bu kaynak desteklenmiyor." },
            { ErrorCode.GeneralSql, "SQL hatası." },
            { ErrorCode.Model_To_Com_Error, "Model NetOpenX nesnesine aktarılamadı." },
            { ErrorCode.NESNE_OLUSTURULAMADI, "NetOpenX nesnesi oluşturulamadı." },
            { ErrorCode.NotImplementedMethod, "Bu metot uygulanmadı." },
            { ErrorCode.NotInserted, "Kayıt eklenemedi." },
            { ErrorCode.NotPatched, "Kayıt kısmi güncellenemedi." },
            { ErrorCode.Pager_Script_Index_Error, "Sayfalama sorgusu hatalı." },
            { ErrorCode.QUERY_ERROR, "Sorgu hatalı." },
            { ErrorCode.RESPONSE_IS_FAILED, "Yanıt başarısız." },
            { ErrorCode.UNSUPPORTED_METHOD, "Desteklenmeyen metot." },
            { ErrorCode.UnableToEstablishSqlConnection, "Veritabanı işlemi yapılamadı." }
        };

        /// <summary>The user message of an error code.</summary>
        public static string GetDescription(ErrorCode code)
        {
            // A member added to ErrorCode without an entry here is described by its member name
            // rather than failing.
            return Descriptions.TryGetValue(code, out string text) ? text : code.ToString();
        }
    }
}
