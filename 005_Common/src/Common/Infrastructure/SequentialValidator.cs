/*
 * Builds a chain of predicate checks with messages and runs them in order, stopping at the first
 * failure.
 */
using System;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure
{
    public class SequentialValidator : IValidator
    {
        private SequentialValidator _nextValidator;
        /// <summary>
        /// Every node points to the head of the chain, so Validate called on any node runs the
        /// whole chain from the start.
        /// </summary>
        private SequentialValidator _firstValidator;
        private readonly Func<bool> _validationPredicate;
        private readonly string _message;

        public SequentialValidator(Func<bool> validation, string message)
        {
            _validationPredicate = validation;
            _message = message;
            _firstValidator = this;
        }

        private SequentialValidator(Func<bool> validation, string message, SequentialValidator firstValidator) : this(validation, message)
        {
            _firstValidator = firstValidator;
        }

        public IValidator AddValidation(Func<bool> validation, string message)
        {
            // Calling this twice on the same node replaces its successor, so further checks must
            // be added on the returned validator.
            _nextValidator = new SequentialValidator(validation, message, _firstValidator);
            return _nextValidator;
        }

        public bool Validate(Action<string> displayError)
        {
            var validator = _firstValidator;
            do
            {
                var validationResult = validator._validationPredicate();
                if (validationResult)
                {
                    validator = validator._nextValidator;
                }
                else
                {
                    // Only the first failing message is shown; a null callback just skips the
                    // display and still returns false.
                    displayError?.Invoke(validator._message);
                    return false;
                }
            } while (validator != null);
            return true;
        }
    }
}
