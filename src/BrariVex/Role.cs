/*
 * Defines the role-type values: none as 0 and engineer as 1.
 */
namespace BrariVex
{
	public class Role
	{
        public enum enRoleType
        {
            RoleType_None       = 0,
            RoleType_Engineer   = 1,
        };
	}
}
