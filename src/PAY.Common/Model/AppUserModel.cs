/*
 * Carries a user as IAppUserRepository reads it back, adding role, profile picture, employee id
 * and counter fields to the AppUser shape.
 */
namespace PAY.Common.Model
{
    public class AppUserModel
    {
        public int Ctr { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// EmailAddress and UserEmail sit side by side, as do Id and UserId. Nothing here ties the
        /// members of each pair together, so a reader must know which one was filled.
        /// </summary>
        public string EmailAddress { get; set; }
        public string UserEmail { get; set; }
        public string UserName { get; set; }
        public string Designation { get; set; }
        public string Firstname { get; set; }
        public string Middlename { get; set; }
        public string Lastname { get; set; }
        public string RoleId { get; set; }
        public string Role { get; set; }
        public string ProfilePic { get; set; }
        public string EmpID { get; set; }
        public string PeriodId { get; set; }
        public string PeriodDesc { get; set; }
        public string Id { get; set; }
    }
}
