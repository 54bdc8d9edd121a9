/*
 * Checkbox item that registers with a cascaded CheckboxGroup on init, unregisters on dispose, and
 * reports check changes of its Value to that group.
 */
using Microsoft.AspNetCore.Components;

namespace Lorneren.DealerEval.Web.Shared.Components;

public partial class CheckboxGroupItem<T> : IDisposable
{
	[Parameter]
	public T Value { get; set; } = default!;
	[Parameter]
	public bool Checked { get; set; }

	private CheckboxGroup<T>? _parent;
	[CascadingParameter]
	public CheckboxGroup<T>? Parent
	{
		get => _parent;
		set => _parent = value;
	}

	protected override void OnInitialized()
	{
		 _parent?.RegisterItem(this);
	}

	public void Dispose()
	{
		 _parent?.UnregisterItem(this);
	}

	public void Select()
	{
		Checked = true;
	}

	public void Unselect()
	{
		Checked = false;
	}

	/// <summary>
	/// Updates the local flag before notifying the parent; without a parent only the flag changes.
	/// </summary>
	private void ToggleValue(bool toggleValue)
	{
		Checked = toggleValue;
		if (toggleValue)
		{
			Parent?.SelectValue(Value);
		}
		else
		{
			Parent?.UnselectValue(Value);
		}
	}
}
