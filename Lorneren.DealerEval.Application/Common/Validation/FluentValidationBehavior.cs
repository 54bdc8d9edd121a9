/*
 * Runs as a MediatR pipeline step before the request handler. It applies every FluentValidation
 * validator registered for the request type and gathers the failures from all of them. It throws
 * one ValidationException holding them, or passes the request on to next when there are none.
 */
using FluentValidation;
using MediatR;

namespace Lorneren.DealerEval.Application.Common.Validation;

public sealed class FluentValidationBehavior<TRequest, TResponse> :
    IPipelineBehavior<TRequest, TResponse>
    where TRequest : IRequest<TResponse>
{
    private readonly IEnumerable<IValidator<TRequest>> _validators;
        
    public FluentValidationBehavior(IEnumerable<IValidator<TRequest>> validators)
    {
        _validators = validators;
    }

    public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
    {
        // With no validators registered, the request goes straight to the handler.
        if (!_validators.Any())
        {
            return await next();
        }
            
        // All validators run concurrently through Task.WhenAll against the same request object,
        // and their errors are flattened into one list.
        var validationFailures = (await Task.WhenAll(
            _validators.Select(validator => validator.ValidateAsync(request, cancellationToken))))
            .SelectMany(validationResult => validationResult.Errors)
            .Where(validationFailure => validationFailure != null)
            .ToList();

        if (validationFailures.Count != 0)
        {
            throw new ValidationException(validationFailures);
        }

        return await next();
    }
}
