/*
 * Code-behind for a Blazor page that edits one questionnaire, chosen by a GUID in the route.
 * LoadQuestionnaire fetches the questionnaire through the questionnaire service and flattens its
 * categories, named groups and questions into the item tree held in _items. Question, category and
 * group changes go to the question service, and each success reloads the whole tree so it matches
 * the server. Questionnaire-level actions (rename, update with conflict confirmation, clone,
 * delete, reorder and CSV download) go through dialogs and services and report the outcome in a
 * snackbar. Server messages from failures are kept in _errors, and the JS module imported during
 * initialization is what Download calls into.
 */
using System.Security.Claims;
using System.Text.RegularExpressions;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components.SortableList;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Models;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Corporate.Client.Shared;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires;

[Authorize]
[Route("/questionnaires/{QuestionnaireIdParam}")]
[Layout(typeof(MainLayout))]
public partial class Edit
{
    /// <summary>
    /// Raw route segment. A value that is not a GUID leaves _questionnaireId at Guid.Empty, and
    /// nothing is loaded.
    /// </summary>
    [Parameter] 
    public string? QuestionnaireIdParam { get; set; }

    [Inject]
    private IQuestionnaireService QuestionnaireService { get; set; } = null!;

    [Inject] 
    private IQuestionnaireQuestionService QuestionService { get; set; } = null!;
    
    /// <summary>
    /// Holds the imported downloadScript.js module. It stays null when the route id fails to parse,
    /// because initialization returns before the import.
    /// </summary>
    private IJSObjectReference? _jsModule;

    private QuestionnaireModel? _questionnaire;

    /// <summary>
    /// Serialized by SaveSort to send the new question order to the server.
    /// </summary>
    private QuestionnaireSort _questionnaireSort = new();

    /// <summary>
    /// Holds category items at the top level. Each category's children are its named-group items,
    /// which hold question items, followed by the questions that belong to no named group.
    /// </summary>
    private List<SortableItem> _items = new();

    /// <summary>
    /// The second crumb is a placeholder. LoadQuestionnaire removes index 1 and appends the real
    /// name, which relies on the list holding exactly two entries.
    /// </summary>
    private readonly List<BreadcrumbItem> _breadcrumbs = new()
    {
        new BreadcrumbItem("Questionnaires", "/questionnaires"),
        new BreadcrumbItem("Loading...", null, true)
    };

    /// <summary>
    /// Holds the server messages from the last failed call. Each action clears it before calling a
    /// service.
    /// </summary>
    private IList<string>? _errors;

    private ClaimsPrincipal _user = null!;

    /// <summary>
    /// OnParametersSet compares against this value to spot a route change to a different
    /// questionnaire.
    /// </summary>
    private Guid _questionnaireId = Guid.Empty;

    private bool _sortVisible;

    private bool _isLoading = false;

    /// <summary>
    /// Set when the loaded questionnaire has no categories, in which case a placeholder category is
    /// added to the local model only.
    /// </summary>
    private bool _isNew = false;

    private bool _isQuestionnaireExpanded = false;

    protected override async Task OnInitializedAsync()
    {
        var authState = await AuthState.GetAuthenticationStateAsync();
        _user = authState.User;

        // An invalid id stops here, before the JS import and the load.
        if (!Guid.TryParse(QuestionnaireIdParam, out _questionnaireId))
        {
            return;
        }
        
        _jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./js/downloadScript.js");

        await LoadQuestionnaire();
    }

    /// <summary>
    /// Blazor runs this only after OnInitializedAsync completes, and by then the same id is already
    /// stored. So on first render the comparison is false, and a reload happens only when the route
    /// parameter later changes while the page stays alive.
    /// </summary>
    protected override async void OnParametersSet()
    {
        if (Guid.TryParse(QuestionnaireIdParam, out var parsedQuestionnaireId)
            && parsedQuestionnaireId != _questionnaireId)
        {
            _questionnaireId = parsedQuestionnaireId;
            await LoadQuestionnaire();
            StateHasChanged();
        }
    }

    /// <summary>
    /// On failure this reports the error and returns early, leaving the previous _questionnaire and
    /// _items in place. On success it rebuilds the tree from scratch.
    /// </summary>
    private async Task LoadQuestionnaire()
    {
        _isLoading = true;
        StateHasChanged();
        
        var result = await QuestionnaireService.GetQuestionnaireAsync(_questionnaireId);
        
        if (!result.Succeeded)
        {
            HandleError(result, "An error occurred while loading the questionnaire");
            return;
        }

        _items = new List<SortableItem>();
        _questionnaire = result.Data!;
        
        // Swaps the "Loading..." crumb for the questionnaire name on every load.
        _breadcrumbs.RemoveAt(1);
        _breadcrumbs.Add(new BreadcrumbItem(_questionnaire.QuestionnaireName, null, true));

        _isNew = _questionnaire.Categories.Any() is false;
        
        if (_isNew)
        {
            // Compliance questionnaires start in the Exterior category, and every other type
            // starts in SpecialProject.
            var category = _questionnaire.QuestionnaireTypeId == QuestionnaireTypes.Compliance.Value
                ? QuestionCategories.Exterior
                : QuestionCategories.SpecialProject;
            
            // The placeholder group has no GroupName. Its single required, active, quarterly
            // question is therefore placed directly under the category item by the loop below, not
            // inside a group item.
            _questionnaire.Categories.Add(new QuestionCategoryModel
            {
                CategoryName = "[New Question]",
                Groups = new List<QuestionGroupModel>
                {
                    new()
                    {
                        Questions =
                        [
                            new QuestionModel
                            {
                                QuestionnaireId = _questionnaireId,
                                CategoryName = category,
                                QuestionCategory = category,
                                FulfillmentTypeId = FulfillmentTypes.Quarterly.Value,
                                QuestionStatusId = QuestionStatuses.Active.Value,
                                IsRequired = true
                            }
                        ]
                    }
                }
            });
        }

        foreach (var category in _questionnaire.Categories)
        {
            // Category and group items get a fresh random Key on each load, while question items
            // use their question id. Their Question carries only the category or group names as
            // context for the editors.
            var categoryItem = new SortableItem
            {
                Key = Guid.NewGuid(),
                Name = category.CategoryName,
                Question = new QuestionModel { CategoryName = category.CategoryName },
                Children = new List<SortableItem>()
            };

            // Groups with an empty name are merged away. For example, a category with group
            // "Lighting" (2 questions) and an unnamed group (3 questions) yields one group item
            // with 2 children followed by 3 direct question items. Named groups always come first,
            // whatever the stored order.
            var namedGroups = category.Groups.Where(group => !string.IsNullOrEmpty(group.GroupName)).ToList();
            var directGroupQuestions = category.Groups
                .Where(group => string.IsNullOrEmpty(group.GroupName))
                .SelectMany(group => group.Questions)
                .ToList();

            foreach (var group in namedGroups)
            {
                var groupItem = new SortableItem
                {
                    Key = Guid.NewGuid(),
                    Name = group.GroupName,
                    Question = new QuestionModel { CategoryName = category.CategoryName, GroupName = group.GroupName },
                    IsQuestion = false,
                    Children = group.Questions
                        .Select(question => new SortableItem
                        {
                            Key = question.QuestionnaireQuestionId,
                            Name = question.QuestionDescription,
                            Question = question,
                            IsQuestion = true
                        })
                        .ToList()
                };

                categoryItem.Children.Add(groupItem);
            }

            foreach (var question in directGroupQuestions)
            {
                categoryItem.Children.Add(new SortableItem
                {
                    Key = question.QuestionnaireQuestionId,
                    Name = question.QuestionDescription,
                    Question = question,
                    IsQuestion = true
                });
            }

            _items.Add(categoryItem);
        }
        
        _isLoading = false;
    }

    /// <summary>
    /// arg.Close is set only on success, so on failure it keeps its incoming value while the error
    /// is shown.
    /// </summary>
    private async Task OnQuestionAdded(AddOrUpdateQuestionEventArgs arg)
    {
        _errors?.Clear();
        var result = await QuestionService.AddQuestionAsync(_questionnaireId, arg.Question);

        // A null result counts as failure. HandleError then sets _errors to null through
        // result?.Messages.
        if (result?.Succeeded is true)
        {
            Snackbar.Add("The question has been added successfully!", Severity.Success);
            _items = new List<SortableItem>();
            await LoadQuestionnaire();
            arg.Close = true;
            return;
        }
        
        HandleError(result, "An error occurred while adding the question");
    }

    private async Task OnQuestionUpdated(AddOrUpdateQuestionEventArgs arg)
    {
        _errors?.Clear();
        var result = await QuestionService.UpdateQuestionAsync(_questionnaireId, arg.Question.QuestionnaireQuestionId, arg.Question);
        if (result?.Succeeded is true)
        {
            Snackbar.Add("The question has been saved successfully!", Severity.Success);
            await LoadQuestionnaire();
            StateHasChanged();
            arg.Close = true;
            return;
        }

        HandleError(result, "An error occurred while saving the question");
    }

    private async Task OnQuestionCloned(AddOrUpdateQuestionEventArgs arg)
    {
        _errors?.Clear();
        var result = await QuestionService.CloneQuestionAsync(_questionnaireId, arg.Question.QuestionnaireQuestionId);

        if (result?.Succeeded is true)
        {
            Snackbar.Add("The question has been cloned successfully!", Severity.Success);
            await LoadQuestionnaire();
            arg.Close = true;
            return;
        }

        HandleError(result, "An error occurred while cloning the question");
    }

    /// <summary>
    /// Navigates to the copy's edit route using the id returned in result.Data. If the router keeps
    /// this page instance, OnParametersSet sees the new id and loads the copy.
    /// </summary>
    private async Task CloneQuestionnaire()
    {
        _errors?.Clear();
        var result = await QuestionnaireService.CloneQuestionnaireAsync(_questionnaireId);

        if (result?.Succeeded is true)
        {
            NavigationManager.NavigateTo(PageRoutes.Questionnaires.Edit(result.Data));
            StateHasChanged();
            return;
        }

        // Uses its own error handling rather than HandleError, so no StateHasChanged call follows.
        _errors = result?.Messages;
        Snackbar.Add("An error occurred while cloning the questionnaire", Severity.Error);
    }

    private async Task OnQuestionDeleted(AddOrUpdateQuestionEventArgs arg)
    {
        _errors?.Clear();

        var result = await QuestionService.DeleteQuestionAsync(_questionnaireId, arg.Question.QuestionnaireQuestionId);
        if (result?.Succeeded is true)
        {
            Snackbar.Add("The question has been deleted successfully!", Severity.Success);
            await LoadQuestionnaire();
            arg.Close = true;
            return;
        }

        HandleError(result, "An error occurred while deleting the question");
    }

    /// <summary>
    /// Renames every question in the category on the server by name.
    /// </summary>
    private async Task OnQuestionCategoryRenamed(RenameQuestionEventArgs arg)
    {
        _errors?.Clear();

        var result = await QuestionService.RenameQuestionCategoryAsync(_questionnaireId, new RenameQuestionCategoryRequest
        {
            FromName = arg.FromName,
            ToName = arg.ToName
        });

        if (result?.Succeeded is true)
        {
            Snackbar.Add("The category has been renamed successfully!", Severity.Success);
            // This handles the case where an item with the target name already exists at the
            // category level. Both this branch and the one below end by rebuilding the tree from
            // the server.
            if (_items.Any(x => x.Name == arg.ToName))
            {
                await LoadQuestionnaire();
                return;
            }
            
            foreach (var item in _items.Where(x => x.Name == arg.FromName))
            {
                item.Name = arg.ToName;
            }

            await LoadQuestionnaire();
            
            return;
        }

        HandleError(result, "An error occurred while renaming the category");
    }

    private async Task OnQuestionGroupRenamed(RenameQuestionEventArgs arg)
    {
        _errors?.Clear();

        var result = await QuestionService.RenameQuestionGroupAsync(_questionnaireId, new RenameQuestionGroupRequest
        {
            FromName = arg.FromName,
            ToName = arg.ToName
        });

        if (result?.Succeeded is true)
        {
            Snackbar.Add("The group has been renamed successfully!", Severity.Success);

            // This is a lazy query, so it runs only in the foreach below. It scans every child of
            // every category, question items included, by Name, so same-named groups in different
            // categories all match.
            var groups = _items.SelectMany(x => x.Children).Where(x => x.Name == arg.FromName);
            
            if (_items.SelectMany(x => x.Children).Any(x => x.Name == arg.ToName))
            {
                await LoadQuestionnaire();
                return;
            }
            
            foreach (var item in groups)
            {
                item.Name = arg.ToName;
            }

            await LoadQuestionnaire();
            
            return;
        }

        HandleError(result, "An error occurred while renaming the group");
    }

    private async Task ConfirmDeleteQuestionnaire()
    {
        var parameters = new DialogParameters
        {
            { "ContentText", "Are you sure you want to permanently delete this questionnaire?" },
            { "ButtonText", "Delete" },
            { "Color", Color.Error }
        };
        var dialog = await DialogService.ShowAsync<ConfirmationDialog>("Delete Questionnaire?", parameters, Globals.DefaultDialogOptions);
        var result = await dialog.Result;
        // A null dialog result is treated like a cancel, and nothing is deleted.
        if (result?.Canceled is false)
        {
            await DeleteQuestionnaire();
        }
    }

    private async Task DeleteQuestionnaire()
    {
        _errors?.Clear();

        var result = await QuestionnaireService.DeleteQuestionnaireAsync(_questionnaireId);
        if (result?.Succeeded is true)
        {
            // On success the page leaves for the list, since the questionnaire no longer exists.
            NavigationManager.NavigateTo("/questionnaires");
            return;
        }
        
        HandleError(result, "An error occurred while deleting the questionnaire");
    }

    private void ExpandCollapseClick()
    {
        // HandleSuccess resets this to collapsed after an update.
        _isQuestionnaireExpanded = !_isQuestionnaireExpanded;
    }
    
    private void GoToLog()
    {
        NavigationManager.NavigateTo(PageRoutes.Questionnaires.History(_questionnaireId));
    }

    private async Task SaveSort()
    {
        _errors?.Clear();

        var sortOrder = _questionnaireSort.Serialize();
        
        var result = await QuestionService.UpdateQuestionSortAsync(_questionnaireId, sortOrder);

        if (result?.Succeeded is true)
        {
            Snackbar.Add("The questions have been reordered successfully!", Severity.Success);
            await LoadQuestionnaire();
            // The sort view is hidden only on success. On failure it stays open with the user's
            // order intact.
            _sortVisible = false;
            return;
        }

        HandleError(result, "An error occurred while reordering the questions");
    }

    private async Task ConfirmRenameQuestionnaire()
    {
        // The dialog opens with the current name and limits input to 100 characters. Its result
        // Data is cast to string below.
        var parameters = new DialogParameters
        {
            { "Name", _questionnaire!.QuestionnaireName },
            { "MaxLength", 100 },
            { "Label", "Questionnaire Name" },
            { "ButtonText", "Rename" },
            { "Color", Color.Primary }
        };
        var dialog = await DialogService.ShowAsync<RenameDialog>("Rename Questionnaire", parameters, Globals.DefaultDialogOptions);
        var result = await dialog.Result;

        if (result?.Canceled is false)
        {
            await RenameQuestionnaire((string)result.Data!);
        }
    }

    private async Task RenameQuestionnaire(string name)
    {
        _errors?.Clear();

        var result = await QuestionnaireService.RenameQuestionnaireAsync(_questionnaireId, name);
        if (result?.Succeeded is true)
        {
            // Patches the local model instead of reloading. The audit fields are set from
            // TimeProvider and the current user's claims.
            _questionnaire!.QuestionnaireName = name;
            _questionnaire.UpdatedDateUtc = TimeProvider.GetUtcNow().UtcDateTime;
            _questionnaire.UpdatedByName = _user.GetFullName();
            Snackbar.Add("The questionnaire has been renamed successfully!", Severity.Success);
            return;
        }

        HandleError(result, "An error occurred while renaming the questionnaire");
    }
    
    /// <summary>
    /// Matches backslash, slash, colon, asterisk, question mark, double quote, angle brackets and
    /// pipe. For example, "Q1: Sales/Service" becomes "Q1 SalesService.csv".
    /// </summary>
    [GeneratedRegex("[\\\\/:*?\"<>|]")]
    private static partial Regex InvalidFileNameCharacters();

    private async Task Download()
    {
        // Any exception, from the service or from the JS call, ends up in the single error
        // snackbar below.
        try
        {
            var bytes = await QuestionService.DownloadAsync(_questionnaireId);
            await using var stream = new MemoryStream(bytes);
            // The stream reference is disposed before the stream after the JS call returns,
            // because the using declarations dispose in reverse order.
            using var streamRef = new DotNetStreamReference(stream);
            var name = InvalidFileNameCharacters().Replace(_questionnaire!.QuestionnaireName, "") + ".csv";
            await _jsModule!.InvokeVoidAsync("downloadFileFromStream", name, streamRef);
        }
        catch
        {
            Snackbar.Add("An error has occurred while downloading the questions.", Severity.Error);
        }
    }

    private async Task OnQuestionnaireUpdated(AddOrUpdateQuestionnaireEventArgs arg)
    {
        _errors?.Clear();

        var request = new UpdateQuestionnaireRequest
        {
            QuestionnaireId = arg.Questionnaire.QuestionnaireId,
            QuestionnaireName = arg.Questionnaire.QuestionnaireName,
            QuestionnaireTypeId = arg.Questionnaire.QuestionnaireTypeId,
            Level = arg.Questionnaire.Level,
            RoleId = arg.Questionnaire.RoleId,
            BusinessUnitId = arg.Questionnaire.BusinessUnitId,
            QuestionnaireStatusId = arg.Questionnaire.QuestionnaireStatusId
        };
        
        // A successful call can report IsUpdated, IsConflict or neither. When it reports neither,
        // nothing is shown.
        var result = await QuestionnaireService.UpdateQuestionnaireAsync(arg.Questionnaire.QuestionnaireId, request);
        if (result?.Succeeded is true)
        {
            if (result.Data!.IsUpdated)
            {
                HandleSuccess(request);
            }
            else if (result.Data!.IsConflict)
            {
                await HandleConflictAsync(request);
            }
        }
        else
        {
            HandleError(result, "An error occurred while updating the questionnaire");   
        }
    }

    /// <summary>
    /// Runs when another questionnaire of the same type already holds the chosen level, role and
    /// business unit. The dialog names the type through QuestionnaireTypes.FromValue.
    /// </summary>
    private async Task HandleConflictAsync(UpdateQuestionnaireRequest request)
    {
        var parameters = new DialogParameters
        {
            { "ContentText", $"A {QuestionnaireTypes.FromValue(request.QuestionnaireTypeId).Name} questionnaire already exists for the selected level, role, and business unit. Do you want to set the existing questionnaire to Inactive and set this questionnaire to Active?" },
            { "ButtonText", "Confirm" },
            { "Color", Color.Error }
        };
        var dialog = await DialogService.ShowAsync<ConfirmationDialog>("Set Active Questionnaire?", parameters, Globals.DefaultDialogOptions);
        var dialogResult = await dialog.Result;

        if (dialogResult?.Canceled is false)
        {
            // Resends the same request with Force set. If the response is still not IsUpdated, it
            // is shown as an error and no second conflict dialog appears. Cancelling leaves
            // everything unchanged.
            request.Force = true;
            var updateResult = await QuestionnaireService.UpdateQuestionnaireAsync(request.QuestionnaireId, request);
            if (updateResult?.Succeeded is true)
            {
                if (updateResult.Data!.IsUpdated)
                {
                    HandleSuccess(request);
                }
                else
                {
                    HandleError(updateResult, "An error occurred while updating the questionnaire");
                }
            }
            else
            {
                HandleError(updateResult!, "An error occurred while updating the questionnaire");
            }
        }
    }

    /// <summary>
    /// Copies only the name and audit fields into _questionnaire. The other fields in the request,
    /// such as type, level, role, business unit and status, are not copied locally.
    /// </summary>
    private void HandleSuccess(UpdateQuestionnaireRequest request)
    {
        _questionnaire!.QuestionnaireName = request.QuestionnaireName;
        _questionnaire.UpdatedDateUtc = TimeProvider.GetUtcNow().UtcDateTime;
        _questionnaire.UpdatedByName = _user.GetFullName();
        _isQuestionnaireExpanded = false;
        Snackbar.Add("The questionnaire has been updated successfully!", Severity.Success);
    }

    /// <summary>
    /// Requests a render so the snackbar and the messages show right away. A null result leaves
    /// _errors null.
    /// </summary>
    private void HandleError(ApiResult result, string message)
    {
        Snackbar.Add(message, Severity.Error);
        _errors = result?.Messages;
        StateHasChanged();
    }
}
