/*
 * Chains rules and their messages via AddValidation; Validate reports errors through onError.
 */
using System;

namespace Common.Infrastructure.Interfaces
{
    public interface IValidator
    {
        IValidator AddValidation(Func<bool> validationRule, string errorMessage);

        bool Validate(Action<string> onError);
    }
}
