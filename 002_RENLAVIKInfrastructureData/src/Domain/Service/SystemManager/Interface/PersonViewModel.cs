
namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    using TAP.Infrastructure.Domain;
    using TAP.Utility;
    using Entity;
    /// <summary>
    /// 涉事人员
    /// </summary>
    public class PersonViewModel : IViewModel<Person, PersonViewModel>
    {
        public string PersonId { get; set; }

        public string UserName { get; set; }

        public string UserCode { get; set; }

        public string Sex { get; set; }

        public string Idcd { get; set; }

        public string Tel { get; set; }

        public string Room { get; set; }

        public string Addr { get; set; }

        public string PostCode { get; set; }

        public string Email { get; set; }

        public string SuperId { get; set; }

        public string Mobile { get; set; }

        public string HouseTel { get; set; }

        public string Qq { get; set; }

        public string IdentityKey { get; set; }

        public string Ip { get; set; }

        public string Ip2 { get; set; }

        public string Oicq { get; set; }

        public string DutyRank { get; set; }

        #region IViewModel<Person,PersonViewModel> 成员

        /// <summary>
        /// Builds the view from a Person entity; the params array is ignored. The copied fields
        /// come from Copy, and PersonId is then set from the entity's Id.
        /// </summary>
        public PersonViewModel CreateInstance(Person entity, params object[] para)
        {
            PersonViewModel p = entity.Copy<Person, PersonViewModel>();

            p.PersonId = entity.Id;
            return p;
        }


        #endregion
    }
}
