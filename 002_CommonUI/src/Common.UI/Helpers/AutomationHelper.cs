/*
 * Gives automation ids to the views under a page, view or cell that have none yet. The view tree
 * is flattened, layouts other than ScrollView are dropped, and each remaining view is named. A
 * view held by a field or property of the container, or of a nested view, gets the declaring type
 * and member name. Any other view gets its parent's type and its own type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.UI.CustomControls;
using Core.Extensions;
using Xamarin.Forms;

namespace Common.UI.Helpers
{
    public static class AutomationHelper
    {
        public static void SetupAutomationIds(this ContentPage page)
        {
            if (page != null)
            {
                page.SetupAutomationIds(page.Content);
            }
        }

        public static void SetupAutomationIds(this View view)
        {
            if (view != null)
            {
                view.SetupAutomationIds(view);
            }
        }

        public static void SetupAutomationIds(this ViewCell cell)
        {
            if (cell != null)
            {
                cell.SetupAutomationIds(cell.View);
            }
        }

        /// <summary>
        /// TContainer is the static type of the receiver, such as ContentPage, View or ViewCell.
        /// GetNestedViewMembers climbs the runtime type only until it reaches this type, so members
        /// declared on that type itself are not used for names.
        /// </summary>
        private static void SetupAutomationIds<TContainer>(this TContainer container, View rootView)
        {
            // Any exception ends the walk silently. Views named before the failure keep their ids,
            // and the rest stay unset.
            try
            {
                var subviews = GetSubviews(rootView);
                var viewsForAutomation = FilterViewsForAutomation(subviews);
                AddAutomationIds(container, viewsForAutomation);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Depth-first pre-order: each layout comes before its descendants. A SeparatorView is kept
        /// as a single item even if it is a layout, and children that are not Views are dropped by
        /// OfType.
        /// </summary>
        private static IEnumerable<View> GetSubviews(View view)
        {
            if (view is Layout layout && !(view is SeparatorView))
            {
                return layout.Children
                    .OfType<View>()
                    .SelectMany(GetSubviews)
                    .Prepend(view);
            }

            return Enumerable.Repeat(view, 1);
        }

        private static IEnumerable<View> FilterViewsForAutomation(
            this IEnumerable<View> allViews)
        {
            // For StackLayout > (Label, ScrollView > Entry), the result is Label, ScrollView,
            // Entry.
            return allViews.Where(v => !(v is Layout) || v is ScrollView);
        }

        class MemberDescription
        {
            public string Name { get; set; }
            public View View { get; set; }
            public Type DeclaringType { get; set; }
        }

        private static void AddAutomationIds<TRoot>(TRoot root, IEnumerable<View> subviews)
        {
            // The member list and the name map are built before the loop. The loop then consumes
            // the lazily filtered subview sequence.
            var members = root.GetNestedViewMembers();
            var names = CreateNamesMapping(members);
            foreach (var subview in subviews)
            {
                // Only null ids are replaced, so an id already set, even an empty one, is kept.
                if (subview.AutomationId == null)
                {
                    // A Label in field "_title" declared on LoginPage becomes "LoginPage__title"
                    // and then "LoginPage_title" after the replace. An unmapped Entry inside a
                    // Grid becomes "Grid_Entry", so unmapped siblings of the same type share one
                    // id.
                    subview.AutomationId = (names.ContainsKey(subview)
                        ? names[subview]
                        : $"{subview.Parent.GetType().Name}_{subview.GetType().Name}").Replace("__", "_");
                }
            }
        }

        /// <summary>
        /// The loop runs from the runtime type up through its base types and stops before TRoot.
        /// Each member found is followed by the members of its own view, found by the recursive
        /// call with TRoot = View.
        /// </summary>
        private static IEnumerable<MemberDescription> GetNestedViewMembers<TRoot>(this TRoot root)
        {
            Type type = root.GetType();
            var viewMembers = Enumerable.Empty<MemberDescription>();
            while (type != typeof(TRoot))
            {
                var members = GetMembers(root, type)
                    .SelectMany((MemberDescription m) => GetNestedViewMembers(m.View).Prepend(m));
                viewMembers = viewMembers.Concat(members);
                type = type.GetTypeInfo().BaseType;
            }

            return viewMembers;
        }

        private static Dictionary<View, string> CreateNamesMapping(IEnumerable<MemberDescription> members)
        {
            var mapping = new Dictionary<View, string>();
            foreach (var member in members)
            {
                // Later members overwrite earlier entries for the same view. Derived types are
                // listed before base types, so a view referenced at both levels ends up with the
                // base type's name.
                mapping[member.View] = $"{member.DeclaringType.Name}_{member.Name}";
            }

            return mapping;
        }

        private static IEnumerable<MemberDescription> GetMembers(object obj, Type baseType)
        {
            // Only fields declared exactly on this level are kept, and only those whose type is a
            // strict subclass of View (a field typed View itself fails IsSubclassOf).
            // Auto-property backing fields are skipped so those views are reached through the
            // property list instead.
            var fields = baseType.GetRuntimeFields()
                .Where(f => f.DeclaringType == baseType &&
                            f.FieldType.GetTypeInfo().IsSubclassOf(typeof(View)) &&
                            !f.Name.Contains("BackingField", StringComparison.OrdinalIgnoreCase));
            // A getter of any visibility qualifies, since GetGetMethod(true) also returns
            // non-public getters.
            var props = baseType.GetRuntimeProperties()
                .Where(p => p.DeclaringType == baseType &&
                            p.GetGetMethod(true) != null &&
                            p.PropertyType.GetTypeInfo().IsSubclassOf(typeof(View)));
            // Members whose current value is null or not a View are dropped, so the name map never
            // gets a null key.
            return fields.Select((FieldInfo fieldInfo) =>
            {
               var md = new MemberDescription();
               md.Name = fieldInfo.Name;
               md.DeclaringType = baseType;
               md.View = fieldInfo.GetValue(obj) as View;
               return md;
            }).Concat(props.Select((PropertyInfo propertyInfo) =>
            {
                var md = new MemberDescription();
                md.Name = propertyInfo.Name;
                md.DeclaringType = baseType;
                md.View = propertyInfo.GetValue(obj) as View;
                return md;
            })).Where((MemberDescription md) => md.View != null);
        }
    }
}
