/*
 * Flattens trees lazily in depth-first order, letting directionFunc choose for each node whether
 * it comes before or after its descendants; any other direction value yields only the descendants.
 * If A has children B and C and every node is Pre, the order is A, B, C; with Post for A, it is B,
 * C, A.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Oblerio.DRAVABEX.Shared.Controls
{
    public static class TraverseItemsProvider
    {
        public static IEnumerable<IFlatTreeItem> Traverse(IEnumerable<IFlatTreeItem> roots, Func<IFlatTreeItem, IEnumerable<IFlatTreeItem>> childrenFunc, Func<IFlatTreeItem, TraverseDirection> directionFunc)
        {
            return roots.SelectMany(root => Traverse(root, childrenFunc, directionFunc));
        }

        public static IEnumerable<IFlatTreeItem> Traverse(IFlatTreeItem root, Func<IFlatTreeItem, IEnumerable<IFlatTreeItem>> childrenFunc, Func<IFlatTreeItem, TraverseDirection> directionFunc)
        {
            // Called once per node, and only when enumeration reaches that node.
            TraverseDirection direction = directionFunc(root);
            if (direction == TraverseDirection.Pre)
            {
                yield return root;
            }

            foreach (var child in childrenFunc(root).SelectMany(child => Traverse(child, childrenFunc, directionFunc)))
            {
                yield return child;
            }

            if (direction == TraverseDirection.Post)
            {
                yield return root;
            }
        }
    }
}
