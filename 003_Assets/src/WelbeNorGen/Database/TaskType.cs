/*
 * Lookup entity naming a task type, with a single TaskPropType link and its tasks in a set the
 * constructor starts empty.
 */
using System.Collections.Generic;

#nullable disable

namespace WelbeNor.Database
{
    public partial class TaskType
    {
        public TaskType()
        {
            Tasks = new HashSet<Task>();
        }

        public string Name { get; set; }

        public virtual TaskPropType TaskPropType { get; set; }
        public virtual ICollection<Task> Tasks { get; set; }
    }
}
