/*
 * Lookup entity naming a completion kind, with its tasks in a set the constructor starts empty.
 */
using System.Collections.Generic;

#nullable disable

namespace WelbeNor.Database
{
    public partial class TaskCompletion
    {
        public TaskCompletion()
        {
            Tasks = new HashSet<Task>();
        }

        public string Name { get; set; }

        public virtual ICollection<Task> Tasks { get; set; }
    }
}
