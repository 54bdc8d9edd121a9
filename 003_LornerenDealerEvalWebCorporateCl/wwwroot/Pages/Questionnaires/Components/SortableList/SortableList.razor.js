// SortableList: drag-sorting with SortableJS (js/Sortable.min.js, loaded by index.html).
// The DOM move is undone so that Blazor stays the owner of the markup; .NET gets the new order of the
// items' data-id values and re-renders.
export function init(id, group, pull, put, sort, handle, filter, component) {
    let nextSibling = null;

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
        onStart: (event) => {
            nextSibling = event.item.nextSibling;
        },
        onUpdate: (event) => {
            const sortedIds = sortable.toArray();

            event.from.insertBefore(event.item, nextSibling);

            component.invokeMethodAsync('OnSortChangedJS', sortedIds);
        }
    });
}
