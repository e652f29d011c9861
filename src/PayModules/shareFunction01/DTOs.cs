using System;

namespace shareFunction01
{
    /// <summary>A payment line as the accounting copies (fun08) take it.</summary>
    [Serializable]
    public class tsbPayDtlDTO : tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO
    {
    }

    /// <summary>A payment offset as the accounting copies (fun08) take it.</summary>
    [Serializable]
    public class tsbPayOffsetDTO : tsbPayOffsetT.Domain.DTOs.tsbPayOffsetDTO
    {
    }
}
