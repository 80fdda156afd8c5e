/*
 * Lookup entity naming a prop type, linked to a task type through NameNavigation, with its props
 * in a set the constructor starts empty.
 */
using System.Collections.Generic;

#nullable disable

namespace WelbeNor.Database
{
    public partial class TaskPropType
    {
        public TaskPropType()
        {
            TaskProps = new HashSet<TaskProp>();
        }

        public string Name { get; set; }

        public virtual TaskType NameNavigation { get; set; }
        public virtual ICollection<TaskProp> TaskProps { get; set; }
    }
}
