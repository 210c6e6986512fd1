/*
 * Defines the single user type, Admin, which both AppUser methods assign.
 */
namespace ValvoVo.Domain
{
    public enum AppUserType
    {
        Admin = 0,
    }
}
