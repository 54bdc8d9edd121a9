namespace __Blazor.Lorneren.DealerEval.Web.Corporate.Client.Pages.DBM.Detail
{
    internal static class TypeInference
    {
        public static void CreateMudTable_0<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, bool __arg0, int __seq1, global::System.Func<global::MudBlazor.TableState, global::System.Threading.Tasks.Task<global::MudBlazor.TableData<T>>> __arg1, int __seq2, global::System.String __arg2, int __seq3, global::System.Boolean __arg3, int __seq4, global::System.Int32 __arg4, int __seq5, global::System.Int32 __arg5, int __seq6, global::System.Boolean __arg6, int __seq7, global::System.Boolean __arg7, int __seq8, global::MudBlazor.Color __arg8, int __seq9, global::System.Boolean __arg9, int __seq10, global::System.Boolean __arg10, int __seq11, global::System.Boolean __arg11, int __seq12, global::System.Boolean __arg12, int __seq13, global::System.Boolean __arg13, int __seq14, global::Microsoft.AspNetCore.Components.RenderFragment __arg14, int __seq15, global::Microsoft.AspNetCore.Components.RenderFragment<T> __arg15, int __seq16, global::Microsoft.AspNetCore.Components.RenderFragment __arg16, int __seq17, global::Microsoft.AspNetCore.Components.RenderFragment __arg17, int __seq18, global::Microsoft.AspNetCore.Components.RenderFragment __arg18, int __seq19, global::System.Action<global::MudBlazor.MudTable<T>> __arg19)
        {
__builder.OpenComponent<global::MudBlazor.MudTable<T>>(seq);
__builder.AddComponentParameter(__seq0, "AllowUnsorted", __arg0);
__builder.AddComponentParameter(__seq1, "ServerData", __arg1);
__builder.AddComponentParameter(__seq2, "SortLabel", __arg2);
__builder.AddComponentParameter(__seq3, "Outlined", __arg3);
__builder.AddComponentParameter(__seq4, "Elevation", __arg4);
__builder.AddComponentParameter(__seq5, "RowsPerPage", __arg5);
__builder.AddComponentParameter(__seq6, "Square", __arg6);
__builder.AddComponentParameter(__seq7, "Dense", __arg7);
__builder.AddComponentParameter(__seq8, "LoadingProgressColor", __arg8);
__builder.AddComponentParameter(__seq9, "Striped", __arg9);
__builder.AddComponentParameter(__seq10, "Bordered", __arg10);
__builder.AddComponentParameter(__seq11, "Hover", __arg11);
__builder.AddComponentParameter(__seq12, "FixedFooter", __arg12);
__builder.AddComponentParameter(__seq13, "FixedHeader", __arg13);
__builder.AddComponentParameter(__seq14, "HeaderContent", __arg14);
__builder.AddComponentParameter(__seq15, "RowTemplate", __arg15);
__builder.AddComponentParameter(__seq16, "NoRecordsContent", __arg16);
__builder.AddComponentParameter(__seq17, "LoadingContent", __arg17);
__builder.AddComponentParameter(__seq18, "PagerContent", __arg18);
__builder.AddComponentReferenceCapture(__seq19, (__value) => {
__arg19((global::MudBlazor.MudTable<T>)__value);
}
);
__builder.CloseComponent();
        }
    }
}
