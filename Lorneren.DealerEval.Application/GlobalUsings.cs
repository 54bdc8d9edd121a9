global using Lorneren.DealerEval.Application.Common.Exceptions;
global using Lorneren.DealerEval.Application.Common.Utilities;
global using Lorneren.DealerEval.Application.Data.Repositories;
global using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
global using Lorneren.DealerEval.Application.Features.UserAccountLogins.Models;
global using Lorneren.DealerEval.Domain.Data.Server.Entities;
global using MediatR;
global using Microsoft.EntityFrameworkCore;
