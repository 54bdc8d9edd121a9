/*
 * Records one login attempt for a user account, treating a null or empty ErrorMessage as a
 * success. On success it first loads the account, throws NotFoundException if the ID matches none,
 * and marks it verified; a failed attempt skips that lookup. A login row is then added only if
 * none exists with the same account, login type and timestamp, so a repeated request adds no
 * second row.
 */
namespace Lorneren.DealerEval.Application.Features.UserAccountLogins.Commands;
public static class AddUserAccountLogin
{
    public record Command(UserAccountLoginRequest Request) : IRequest<Unit>;

    internal class Handler : IRequestHandler<Command, Unit>
    {
        private readonly IRepository<UserAccountLogin> _repo;
        private readonly IRepository<UserAccount> _userAccountRepo;
        private readonly TimeProvider _timeProvider;

        public Handler(IRepository<UserAccountLogin> repo, IRepository<UserAccount> userAccountRepo, TimeProvider timeProvider)
        {
            _repo = repo;
            _userAccountRepo = userAccountRepo;
            _timeProvider = timeProvider;
        }

        public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
        {
            var wasSuccessful = string.IsNullOrEmpty(request.Request.ErrorMessage);
            if (wasSuccessful)
            {
                // AsTracking makes the account a tracked entity, so the IsVerified change below is
                // written by SaveChangesAsync.
                var userAccount = await _userAccountRepo.Items.AsTracking()
                    .FirstOrDefaultAsync(x => x.UserAccountId == request.Request.UserAccountId, cancellationToken);

                if (userAccount is null)
                {
                    throw new NotFoundException("A valid user could not be found");
                }

                userAccount.IsVerified = true;
                // Verification is saved on its own, before the duplicate check, so it stays saved
                // even when no login row is added.
                await _userAccountRepo.SaveChangesAsync(cancellationToken);
            }

            // The duplicate test compares the request's Timestamp as given. When it is null the
            // test looks for rows with a null Timestamp, while the row added below stores the
            // current UTC time instead.
            var exists = await _repo.Items
                .Where(x => x.UserAccountId == request.Request.UserAccountId
                    && x.UserAccountLoginTypeId == request.Request.UserAccountLoginTypeId
                    && x.Timestamp == request.Request.Timestamp)
                .AnyAsync(cancellationToken);

            if (!exists)
            {
                _repo.Add(new UserAccountLogin
                {
                    UserAccountId = request.Request.UserAccountId,
                    UserAccountLoginTypeId = request.Request.UserAccountLoginTypeId,
                    Timestamp = request.Request.Timestamp ?? _timeProvider.GetUtcNow().UtcDateTime,
                    WasSuccessful = wasSuccessful,
                    ErrorMessage = request.Request.ErrorMessage,
                });
                await _repo.SaveChangesAsync(cancellationToken);
            }

            return Unit.Value;
        }
    }
}
