/*
 * Checks a submitted list of subject name components against the RDN definitions registered in the
 * system. Each component is looked up by OID through RdnManager. An unregistered component
 * produces an error, and a registered one has its value checked against the definition's type and
 * length limits. Each error carries the component's index in the input list. The result pairs each
 * registered definition with its submitted value.
 */
namespace NortaVio.DSS.Identity.Validators
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using NortaVio.DSS.Common.Service;
    using NortaVio.DSS.Common.Utils;
    using NortaVio.DSS.Identity.Managers;
    using NortaVio.DSS.Identity.Properties;

    /// <summary>
    /// Valid is true only when Errors is empty. ValidatedRdns may still hold components whose
    /// values failed a check.
    /// </summary>
    public class DistinguishedNameValidationResult
    {
        public IList<UserRdnInfo> ValidatedRdns { get; set; }

        public bool Valid { get; set; }

        public IList<RdnValidationError> Errors { get; set; }
    }

    public class DistinguishedNameValidator<TRdn> where TRdn : class, IRelativeDistinguishedName
    {
        private readonly RdnManager<TRdn> rdnManager;

        public DistinguishedNameValidator(RdnManager<TRdn> rdnManager)
        {
            if (rdnManager == null)
            {
                throw new System.ArgumentNullException("rdnManager");
            }

            this.rdnManager = rdnManager;
        }

        /// <summary>
        /// Lookups run one at a time in list order. A null or empty value skips all value checks,
        /// and a component with value errors is still added to ValidatedRdns.
        /// </summary>
        public virtual async Task<DistinguishedNameValidationResult> ValidateAsync(IList<SubjectNameComponent> rdns)
        {
            var result = new DistinguishedNameValidationResult()
            {
                Valid = false,
                ValidatedRdns = new List<UserRdnInfo>(),
                Errors = new List<RdnValidationError>()
            };

            var errors = result.Errors;

            foreach (var rdnInfo in rdns)
            {
                var rdn = await rdnManager.FindByOidAsync(rdnInfo.OID);
                if (rdn == null)
                {
                    // Компонент не найден в системе
                    errors.Add(new RdnValidationError(rdns.IndexOf(rdnInfo), Resources.NotRegisteredRdnErrorMsg));
                    // An unregistered component is left out of ValidatedRdns.
                    continue;
                }

                if (!string.IsNullOrEmpty(rdnInfo.Value))
                {
                    // Проверяем значение компонента имени  
                    if (rdn.ValueType == "Numeric" && !rdnInfo.Value.All(char.IsDigit))
                    {
                        // Only the exact type string "Numeric" triggers this check, and
                        // char.IsDigit accepts any Unicode decimal digit.
                        errors.Add(new RdnValidationError(rdns.IndexOf(rdnInfo), Resources.NumericRdnErrorMsg));
                    }

                    var length = rdnInfo.Value.Length;
                    // A limit of 0 means no bound. For example, MinLength 3 and MaxLength 5 reject
                    // "12" and "123456" but accept "1234".
                    if (rdn.MinLength != 0 && length < rdn.MinLength)
                    {
                        var errorMessage = string.Format(Resources.InvalidMinLengthRdnErrorMsgFrmt, rdn.MinLength);
                        errors.Add(new RdnValidationError(rdns.IndexOf(rdnInfo), errorMessage));
                    }

                    if (rdn.MaxLength != 0 && length > rdn.MaxLength)
                    {
                        var errorMessage = string.Format(Resources.InvalidMaxLengthRdnErrorMsgFrmt, rdn.MaxLength);
                        errors.Add(new RdnValidationError(rdns.IndexOf(rdnInfo), errorMessage));
                    }
                }


                // Добавляем компонент к результату проверки 
                result.ValidatedRdns.Add(new UserRdnInfo()
                {
                    Rdn = (IRelativeDistinguishedName)rdn,
                    Value = rdnInfo.Value
                }); 
            }

            // Устанавливаем признак проверки
            if (CommonUtil.IsNullOrEmpty(errors))
            {
                result.Valid = true;
            }

            return result;
        }
    }
}
