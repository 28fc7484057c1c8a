using ScheduleDataModel;

namespace BaseAlgorithm
{
    public class UsedDocumentRef
    {
        public IDocument Document;
        public int Count;

        /// <summary>
        /// Count starts at zero for each newly wrapped document.
        /// </summary>
        public UsedDocumentRef(IDocument pDocument)
        {
            Document = pDocument;
            Count = 0;
        }
    }
}
