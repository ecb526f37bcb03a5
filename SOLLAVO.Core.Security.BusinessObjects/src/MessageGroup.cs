namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>A message group of the SOLLAVOCollab module, as UseData reads it.</summary>
    public class MessageGroup
    {
        public bool IsCollab { get; set; }
    }
}
