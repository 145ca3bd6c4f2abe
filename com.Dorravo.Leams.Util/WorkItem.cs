/*
 * Queue entry for the pool: work data, or a close request for a worker when IsClose is set.
 */
using System;

namespace com.Dorravo.Leams.Util
{
    public class WorkItem
    {
        public bool IsClose { get; set; }
        public Object WorkData { get; set; }
    };

    

}
