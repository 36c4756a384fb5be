/*
 * Links one child to one program with a Selected flag. The Serializable attribute lets .NET
 * serializers that require it accept the type.
 */
using System;

namespace Student360Mobile.Models
{
    [Serializable]
    public class FreeReducedMealAppChildProgram
    {
        public int ID { get; set; }
        public int ChildID { get; set; }        
        public int ProgramID { get; set; }        
        public bool Selected { get; set; }
    }
}
