/*
 * Holds an application user, with DataAnnotations validation on email, user name and designation,
 * plus name parts and the user's period id and description.
 */
using System.ComponentModel.DataAnnotations;

namespace PAY.Common.Entities
{
    public class AppUser
    {
        public string UserId { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only values, and EmailAddress checks the
        /// format. Both apply only when a validator runs, not on plain assignment.
        /// </summary>
        [Required]
        [EmailAddress]
        [Display(Name = "Email")]
        public string UserEmail { get; set; }

        [Required]
        [Display(Name = "Username")]
        public string UserName { get; set; }

        /// <summary>
        /// A null Designation passes, but a 31-character one fails with "Max length reached."
        /// </summary>
        [StringLength(30, ErrorMessage = "Max length reached.")]
        public string Designation { get; set; }
        public string Firstname { get; set; }
        public string Middlename { get; set; }
        public string Lastname { get; set; }

        public string PeriodId { get; set; }
        public string PeriodDesc { get; set; }
    }
}
