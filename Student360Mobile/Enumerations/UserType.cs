/*
 * Constants for the server's user-type codes. Teacher, PARENT and STUDENT are aliases with the
 * same values as Staff, Parent and Student, so a comparison against either name matches the same
 * users.
 */
namespace Student360Mobile
{
    // Values of UserInfo.UserType as the server sends them.
    public static class UserType
    {
        public const int Staff = 1;
        public const int Teacher = Staff;
        public const int Parent = 2;
        public const int PARENT = Parent;
        public const int Student = 3;
        public const int STUDENT = Student;
    }

    public static class StudentSisUserTypes
    {
        public const int Parent = UserType.Parent;
    }
}
