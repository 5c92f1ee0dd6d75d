/*
 * Plain data record holding a role key id, a location object, an object stack and two flags.
 */
namespace ComponentEngine
{
    using System.Collections.Generic;
    public class MessageInbox
    {
        public int			        iRoleKeyId;		
		public object		        location;
        public List<object>         stack;

        public bool                 isDirty = false;
        public bool                 isReady = false;

    }
}
