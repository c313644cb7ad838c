// Generated-style code for FriendsPage.xaml, checked in because the UWP XAML compiler does not run here.
#pragma warning disable 1591

namespace GALDELIX.Interface.Friends
{
    partial class FriendsPage : global::Windows.UI.Xaml.Markup.IComponentConnector
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        private global::GALDELIX.Common.Controls.BarButton btn_rename;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        private global::GALDELIX.Common.Controls.BarButton btn_delete;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        private global::GALDELIX.Common.Controls.BarButton btn_remove;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        private global::GALDELIX.Common.Controls.BarButton btn_add;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        private global::GALDELIX.Common.Controls.BarButton btn_clear;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.ScrollViewer viewer;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.Grid viewer_content;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        private global::Windows.UI.Xaml.Controls.Grid column1;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.StackPanel lists;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.Grid search_friends;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.Grid lists_morer;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.Grid pluser_btn;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::GALDELIX.Common.Controls.ImageButton plus_list_icon;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.Grid requs;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.TextBlock req_count;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.StackPanel requests;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.Grid list_cont;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::GALDELIX.Common.Controls.ItemsView list;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.TextBlock nuller;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.ScrollViewer viewer_search;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.Grid viewer_search_content;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::GALDELIX.Common.Controls.ItemsView list_search;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.TextBlock nuller_search;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        private global::Windows.UI.Xaml.Controls.Grid header_cont;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.TextBlock header_s;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.TextBlock proheader;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::GALDELIX.Common.Controls.PageSearchBox searcher;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        public global::Windows.UI.Xaml.Controls.ProgressBar progress_b;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent()
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            // The tree of FriendsPage.xaml, element by element, in document order.
            var __appBar = new global::GALDELIX.Common.Controls.AdvancedBar { ParentPage = this };
            var __appBarPanel = new global::Windows.UI.Xaml.Controls.StackPanel { Orientation = global::Windows.UI.Xaml.Controls.Orientation.Horizontal };
            __appBarPanel.Children.Add(this.btn_rename = new global::GALDELIX.Common.Controls.BarButton());
            __appBarPanel.Children.Add(this.btn_delete = new global::GALDELIX.Common.Controls.BarButton());
            __appBarPanel.Children.Add(this.btn_remove = new global::GALDELIX.Common.Controls.BarButton());
            __appBarPanel.Children.Add(this.btn_add = new global::GALDELIX.Common.Controls.BarButton());
            __appBarPanel.Children.Add(this.btn_clear = new global::GALDELIX.Common.Controls.BarButton());
            // AdvancedBar hosts a Grid, so the panel of the XAML goes into one.
            __appBar.Content = new global::Windows.UI.Xaml.Controls.Grid { Children = { __appBarPanel } };

            var __root = new global::Windows.UI.Xaml.Controls.Grid();

            this.viewer = new global::Windows.UI.Xaml.Controls.ScrollViewer
            {
                HorizontalScrollMode = global::Windows.UI.Xaml.Controls.ScrollMode.Enabled,
                HorizontalScrollBarVisibility = global::Windows.UI.Xaml.Controls.ScrollBarVisibility.Auto,
                VerticalScrollMode = global::Windows.UI.Xaml.Controls.ScrollMode.Disabled,
                VerticalScrollBarVisibility = global::Windows.UI.Xaml.Controls.ScrollBarVisibility.Disabled
            };
            this.viewer_content = new global::Windows.UI.Xaml.Controls.Grid
            {
                HorizontalAlignment = global::Windows.UI.Xaml.HorizontalAlignment.Left,
                Visibility = global::Windows.UI.Xaml.Visibility.Collapsed
            };
            this.column1 = new global::Windows.UI.Xaml.Controls.Grid
            {
                HorizontalAlignment = global::Windows.UI.Xaml.HorizontalAlignment.Left,
                VerticalAlignment = global::Windows.UI.Xaml.VerticalAlignment.Top
            };
            this.lists = new global::Windows.UI.Xaml.Controls.StackPanel();
            this.lists.Children.Add(this.search_friends = new global::Windows.UI.Xaml.Controls.Grid());
            this.lists.Children.Add(this.lists_morer = new global::Windows.UI.Xaml.Controls.Grid());
            this.pluser_btn = new global::Windows.UI.Xaml.Controls.Grid { VerticalAlignment = global::Windows.UI.Xaml.VerticalAlignment.Bottom };
            this.pluser_btn.Children.Add(this.plus_list_icon = new global::GALDELIX.Common.Controls.ImageButton());
            this.column1.Children.Add(this.lists);
            this.column1.Children.Add(this.pluser_btn);
            this.requs = new global::Windows.UI.Xaml.Controls.Grid
            {
                HorizontalAlignment = global::Windows.UI.Xaml.HorizontalAlignment.Left,
                VerticalAlignment = global::Windows.UI.Xaml.VerticalAlignment.Top
            };
            this.requs.Children.Add(this.req_count = new global::Windows.UI.Xaml.Controls.TextBlock());
            this.requs.Children.Add(this.requests = new global::Windows.UI.Xaml.Controls.StackPanel());
            this.list_cont = new global::Windows.UI.Xaml.Controls.Grid
            {
                HorizontalAlignment = global::Windows.UI.Xaml.HorizontalAlignment.Left,
                VerticalAlignment = global::Windows.UI.Xaml.VerticalAlignment.Top
            };
            this.list_cont.Children.Add(this.list = new global::GALDELIX.Common.Controls.ItemsView());
            this.list_cont.Children.Add(this.nuller = new global::Windows.UI.Xaml.Controls.TextBlock { Visibility = global::Windows.UI.Xaml.Visibility.Collapsed });
            this.viewer_content.Children.Add(this.column1);
            this.viewer_content.Children.Add(this.requs);
            this.viewer_content.Children.Add(this.list_cont);
            this.viewer.Content = this.viewer_content;

            this.viewer_search = new global::Windows.UI.Xaml.Controls.ScrollViewer
            {
                Visibility = global::Windows.UI.Xaml.Visibility.Collapsed,
                HorizontalScrollMode = global::Windows.UI.Xaml.Controls.ScrollMode.Enabled,
                HorizontalScrollBarVisibility = global::Windows.UI.Xaml.Controls.ScrollBarVisibility.Auto,
                VerticalScrollMode = global::Windows.UI.Xaml.Controls.ScrollMode.Disabled,
                VerticalScrollBarVisibility = global::Windows.UI.Xaml.Controls.ScrollBarVisibility.Disabled
            };
            this.viewer_search_content = new global::Windows.UI.Xaml.Controls.Grid { HorizontalAlignment = global::Windows.UI.Xaml.HorizontalAlignment.Left };
            this.viewer_search_content.Children.Add(this.list_search = new global::GALDELIX.Common.Controls.ItemsView());
            this.viewer_search_content.Children.Add(this.nuller_search = new global::Windows.UI.Xaml.Controls.TextBlock { Visibility = global::Windows.UI.Xaml.Visibility.Collapsed });
            this.viewer_search.Content = this.viewer_search_content;

            this.header_cont = new global::Windows.UI.Xaml.Controls.Grid
            {
                HorizontalAlignment = global::Windows.UI.Xaml.HorizontalAlignment.Left,
                VerticalAlignment = global::Windows.UI.Xaml.VerticalAlignment.Top,
                Margin = new global::Windows.UI.Xaml.Thickness(80, 47, 0, 0)
            };
            var __headerPanel = new global::Windows.UI.Xaml.Controls.StackPanel { Orientation = global::Windows.UI.Xaml.Controls.Orientation.Horizontal };
            __headerPanel.Children.Add(this.header_s = new global::Windows.UI.Xaml.Controls.TextBlock());
            __headerPanel.Children.Add(this.proheader = new global::Windows.UI.Xaml.Controls.TextBlock());
            this.header_cont.Children.Add(__headerPanel);

            this.searcher = new global::GALDELIX.Common.Controls.PageSearchBox
            {
                HorizontalAlignment = global::Windows.UI.Xaml.HorizontalAlignment.Right,
                VerticalAlignment = global::Windows.UI.Xaml.VerticalAlignment.Top
            };
            this.progress_b = new global::Windows.UI.Xaml.Controls.ProgressBar
            {
                IsIndeterminate = true,
                VerticalAlignment = global::Windows.UI.Xaml.VerticalAlignment.Top
            };

            __root.Children.Add(this.viewer);
            __root.Children.Add(this.viewer_search);
            __root.Children.Add(this.header_cont);
            __root.Children.Add(this.searcher);
            __root.Children.Add(this.progress_b);
            this.Content = __root;
            this.BottomAppBar = __appBar;

            // Event attributes, numbered in document order as the XAML compiler numbers them.
            this.Connect(1, __appBar);
            this.Connect(2, this.btn_rename);
            this.Connect(3, this.btn_delete);
            this.Connect(4, this.btn_remove);
            this.Connect(5, this.btn_add);
            this.Connect(6, this.btn_clear);
            this.Connect(7, this.viewer);
            this.Connect(8, this.search_friends);
            this.Connect(9, this.lists_morer);
            this.Connect(10, this.plus_list_icon);
            this.Connect(11, this.req_count);
            this.Connect(12, this.viewer_search);
            this.Connect(13, this.header_s);
        }

        /// <summary>
        /// Connect()
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((global::GALDELIX.Common.Controls.AdvancedBar)target).Opened += this.AppBar_OnOpened;
                    break;
                case 2:
                    ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.ButtonBase_OnClickR;
                    break;
                case 3:
                    ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.ButtonBase_OnClickD;
                    break;
                case 4:
                    ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.ButtonBase_OnClick2;
                    break;
                case 5:
                    ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.ButtonBase_OnClick1;
                    break;
                case 6:
                    ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.ButtonBase_OnClick;
                    break;
                case 7:
                    ((global::Windows.UI.Xaml.Controls.ScrollViewer)target).ViewChanging += this.Viewer_OnViewChanged;
                    break;
                case 8:
                    ((global::Windows.UI.Xaml.UIElement)target).Tapped += UIElement_OnTapped;
                    break;
                case 9:
                    ((global::Windows.UI.Xaml.UIElement)target).Tapped += this.Lists_morer_OnTapped;
                    break;
                case 10:
                    ((global::Windows.UI.Xaml.UIElement)target).Tapped += this.Plus_list_icon_OnTapped;
                    break;
                case 11:
                    ((global::Windows.UI.Xaml.UIElement)target).Tapped += this.UIElement_OnTappedR;
                    break;
                case 12:
                    ((global::Windows.UI.Xaml.Controls.ScrollViewer)target).ViewChanging += this.Viewer_search_OnViewChanged;
                    break;
                case 13:
                    ((global::Windows.UI.Xaml.UIElement)target).Tapped += this.Header_OnTapped;
                    break;
            }
            _contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
