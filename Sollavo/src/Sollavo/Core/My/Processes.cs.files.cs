/*
 * Describes a background job for progress reporting: id, title, description, start and optional
 * end time, percent done, completion flags, names of client functions for progress and finish, and
 * a final message with its result type. Only the two-argument constructor assigns a new
 * GuidProcess; the parameterless one leaves it as Guid.Empty.
 */
using System;
using SOLLAVO.Core.BusinessObjects.Custom;

namespace SOLLAVO.Core.My
{
    public class ProcessBackground
    {
        public ProcessBackground() { }
        public ProcessBackground(string id, string title)
        {
            this.GuidProcess = Guid.NewGuid();
            this.Id = id;
            this.Title = title;
        }
        public bool FinishedUI { get; set; }
        public string Description { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime? EndDateTime { get; set; }
        public string ClientFunctionProgress { get; set; }
        public string ClientFunctionFinish { get; set; }
        public string Id { get; set; }
        public Guid GuidProcess { get; set; }
        public int PercentCompleted { get; set; }
        public string Title { get; set; }
        public bool Finished { get; set; }
        public Message Message { get; set; }
        public MessageResultTypes TypeResult { get; set; }
    }
}
