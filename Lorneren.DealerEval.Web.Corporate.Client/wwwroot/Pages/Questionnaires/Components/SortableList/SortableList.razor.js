// SortableList: drag-sorting with SortableJS (js/Sortable.min.js, loaded by index.html).
// The DOM keeps the order the user dragged to (Blazor renders the same items, so it finds nothing to change);
// .NET gets the new order of the items' data-id values and records it as their SortOrder.
export function init(id, group, pull, put, sort, handle, filter, component) {
    const sortable = new Sortable(document.getElementById(id), {
        animation: 200,
        group: {
            name: group,
            pull: pull || true,
            put: put
        },
        filter: filter || undefined,
        sort: sort,
        forceFallback: true,
        handle: handle || undefined,
        onUpdate: () => {
            component.invokeMethodAsync('OnSortChangedJS', sortable.toArray());
        }
    });
}
