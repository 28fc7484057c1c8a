using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Reflection;
using Dorlevel.Schedule;
using ScheduleDataModel;
using System.IO;

namespace ScheduleAlgorithmBridge
{
    // Visual Basic 6.0 COM interface’inden invoke edebilmek için Interface tanımlanır
    // ve CLI classının tam adı [ScheduleAlgorithmBridge.BridgeClass] verilir
    // COM bu şekilde aktif edilmektedir.
    

    [ComVisible(true)]
    [Guid("B8D25829-6C61-42A6-9487-BAF47E7F0559")]

    public class BridgeClass
    {
        /// <summary>
        /// Always returns fixed text whatever the input, so the caller can check the COM path only.
        /// </summary>
        public string TestCommunication(string TestData)
        {
            return "Test Comm OK.";
        }

        public string TestCommunication2(string TestData)
        {
            return "Test Comm OK.";
        }

        /// <summary>
        /// Only the first type whose direct base class is BaseScheduleAlgorithm is run; types that
        /// derive from it further down are skipped. An exception from the plug-in propagates before
        /// the COM objects are released.
        /// </summary>
        public int ExecuteAlgoritm(string SearchDirectory,string AlgorithmName, IScheduleData ScheduleData, IScheduleOptionList ScheduleOptionList)
        {

            #region Çizelgelemeyi çalıştırır.

            string algorithmFullPath = GetFullPath(SearchDirectory, AlgorithmName);
            Assembly objLibrary = GetLoadedAlgorithmAssembly(algorithmFullPath);

            // DLL General Type Interface uygulamasının bulunması ve türünün elde edilmesi
            foreach (Type t in objLibrary.GetTypes().Where(p => p.BaseType == typeof(BaseScheduleAlgorithm)))
            {
                // Interface uygulanan class'tan nesne yaratılır
                IScheduleAlgorithm _ScheduleAlgorithm = Activator.CreateInstance(t) as IScheduleAlgorithm;

                _ScheduleAlgorithm.ScheduleData = ScheduleData;
                _ScheduleAlgorithm.ScheduleOptionList = ScheduleOptionList;

                _ScheduleAlgorithm.ExecuteAlgorithm();

                break;

            }

            // Released only after ExecuteAlgorithm returns, so the plug-in is done with both
            // lists. If no plug-in type was found, they are still released and 1 is still
            // returned.
            if (Marshal.IsComObject(ScheduleData)) Marshal.ReleaseComObject(ScheduleData);
            if (Marshal.IsComObject(ScheduleOptionList)) Marshal.ReleaseComObject(ScheduleOptionList);

            GC.Collect();

            return 1;
            #endregion

        }

        private Assembly GetLoadedAlgorithmAssembly(string fullPath)
        {
            Assembly loadedAssembly = null;
            try
            {
                // LoadFrom keeps the assembly loaded for the life of the AppDomain, and loading
                // the same path again returns the already loaded assembly.
                loadedAssembly = Assembly.LoadFrom(fullPath);
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Çizelgelme algoritması " + fullPath + " dosyasından yüklenmesi sıranında hata", "GetLoadedAlgorithmAssembly", ex);
            }
            return loadedAssembly;
        }

        private string GetFullPath(string SearchDirectory, string AlgorithmName)
        {
            // Trailing backslashes are trimmed so "C:\Alg\" and "C:\Alg" both give "C:\Alg\X.dll"
            // for AlgorithmName "X".
            string _SearchDirectory = SearchDirectory.TrimEnd(new Char[] { '\\' });
            return string.Format("{0}\\{1}.dll", _SearchDirectory, AlgorithmName);
        }

        public bool IsAlgorithm(string SearchDirectory, string AlgorithmName)
        {
            string algorithmFullPath = GetFullPath(SearchDirectory, AlgorithmName);

            if (isTypeOfBaseSchedulealgorithm(algorithmFullPath)) return true;
            return false;
        }

        private bool isTypeOfBaseSchedulealgorithm(string fullPath)
        {
            try
            {
                Assembly loadedAssembly = GetLoadedAlgorithmAssembly(fullPath);
                
                // GetTypes can throw when a dependency is missing; that is wrapped below.
                foreach (Type t in loadedAssembly.GetTypes().Where(p => p.BaseType == typeof(BaseScheduleAlgorithm)))
                {
                    return true;
                }
            }
            catch(Exception ex)
            {
                throw new BaseAlgorithmException("Algoritmanın kontrolu sırasında hata", "isTypeOfBaseSchedulealgorithm", ex);
            }
            return false;
        }

        /// <summary>
        /// Çalışma dizinindeki Çizelgeleme DLL'lerinin bulunması ve isimlerinin belirlenmesi metoduna gönderirken
        /// Sıkıntılar olabilmesi nedeniyle isimleri tek bir string içinde "|#|" ayracı kullanarak belirliyorum.
        /// </summary>
        /// <param name="SearchDirectory">Arama yapılacak dizin</param>
        public string GetAlgorithmList(string SearchDirectory)
        {
            List<string> vList = new List<string>();

            // Folders whose path lacks "IUP" (case-sensitive) are not scanned and yield an empty
            // string.
            if (SearchDirectory.Contains("IUP"))
            {
                foreach (string file in Directory.EnumerateFiles(SearchDirectory, "*.dll", SearchOption.TopDirectoryOnly))
                {
                    Uri uri = new Uri(file);

                    // A DLL that cannot be loaded or inspected throws here and ends the whole
                    // listing.
                    if (isTypeOfBaseSchedulealgorithm(uri.LocalPath))
                    {
                        // The last URI segment is unescaped so names with spaces come back as on
                        // disk.
                        string dllName = System.Uri.UnescapeDataString(uri.Segments[uri.Segments.Length - 1]);

                        dllName = dllName.Replace(".dll", string.Empty); // dll etiketi silinir.

                        vList.Add(dllName);
                    }
                }
            }

            // Two plug-ins give "A|#|B"; none gives an empty string.
            return string.Join("|#|" ,vList.ToArray());
        }

        /// <summary>
        /// Belirtilen algoritmanın çalıştırılmadan algoritmak için parametrik bir seçim yapılmak isteniyorsa 
        /// ve DLL'in kendi içinden bu seçenekler gösterilmek istendiğinde çağırılır.
        /// </summary>
        /// <param name="SearchDirectory">Arama yapılacak dizin</param>
        /// <param name="AlgorithmName">Arama yapılacak algoritma</param>
        /// <param name="pScheduleOptionList">Ekranda değişime izin verilecek parametreler.</param>
        public void GetAlgorithmScheduleOptionList(string SearchDirectory, string AlgorithmName, IScheduleOptionList pScheduleOptionList)
        {
            try
            {
                string algorithmFullPath = GetFullPath(SearchDirectory, AlgorithmName);
                Assembly objLibrary = GetLoadedAlgorithmAssembly(algorithmFullPath);

                // DLL General Type Interface uygulamasının bulunması ve türünün elde edilmesi
                foreach (Type t in objLibrary.GetTypes().Where(p => p.BaseType == typeof(BaseScheduleAlgorithm)))
                {
                    // Interface uygulanan class'tan nesne yaratılır
                    IScheduleAlgorithm _ScheduleAlgorithm = Activator.CreateInstance(t) as IScheduleAlgorithm;

                    _ScheduleAlgorithm.ScheduleOptionList = pScheduleOptionList;

                    _ScheduleAlgorithm.GetScheduleOptionList();

                    if (Marshal.IsComObject(pScheduleOptionList)) Marshal.ReleaseComObject(pScheduleOptionList);
                    GC.Collect();
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Algoritma opsiyonlarının getirilmesi sırasında hata", "GetAlgorithmScheduleOptionList", ex);
            }

        }
    }
}
