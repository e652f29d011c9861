using System;

namespace tsbInspectT.Domain.DTOs
{
    /// <summary>An inspection (實地訪查, tsbInspect) of a decision item; tsbAuditFlag 1 marks an on-site audit.</summary>
    [Serializable]
    public class tsbInspectDTO
    {
        public int tsbYear { get; set; }
        public int tsbApplyNo { get; set; }
        public int tsbApplySeq { get; set; }
        public int tsbDecideNo { get; set; }
        public int tsbDecideSeq { get; set; }
        public int? tsbAuditFlag { get; set; }
    }
}
