/*
 * Builds in-memory trees from flat records and walks them. CreateTree wraps each record in a node
 * keyed by id. It links children to parents either by super id or through a caller-supplied
 * joinAction, then returns the nodes marked as roots. Recursion, ChildrenToList and the two
 * searches traverse such trees through a children selector, and that selector must not return
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension
{
    /// <summary>
    /// 使用Linq实现<br/>树形构造<br/>优先查找<br/>深度优先<br/>广度优先
    /// </summary>
    public static class TreeNodeExtension
    {
        /// <summary>
        /// 使用Linq实现树形结构构造
        /// </summary>
        /// <typeparam name="TTreeNode">树类型</typeparam>
        /// <typeparam name="TFrom">原始数据类型</typeparam>
        /// <param name="list">原始列表</param>
        /// <param name="idSelecter">Id选择式</param>
        /// <param name="treeNodeCreateFunc">树节点创建方法</param>
        /// <param name="treeNodeChildrenSelecter">树节点孩子树选择方法</param>
        /// <param name="treeNodeSuperIdSelecter">树节点父节点Id选择方法</param>
        /// <param name="rootIdSelecter">根节点选择表达式</param>
        /// <param name="joinAction">提供了构造好的缓冲树节点容器和当前树节点。你可以自定义树的构造操作。</param>
        /// <returns>树列表</returns>
        public static IEnumerable<TTreeNode> CreateTree<TTreeNode, TFrom>(
            this IEnumerable<TFrom> list,
            Func<TFrom, string> idSelecter,
            Func<TFrom, TTreeNode> treeNodeCreateFunc,
            Func<TTreeNode, ICollection<TTreeNode>> treeNodeChildrenSelecter,
            Func<TTreeNode, string> treeNodeSuperIdSelecter,
            Func<TFrom, bool> rootIdSelecter,
            Action<IDictionary<string, TTreeNode>, TTreeNode> joinAction = null
            )
        {
            if (treeNodeCreateFunc == null)
            {
                throw new ArgumentNullException("treeNodeCreateFunc is null");
            }
            // ToDictionary throws on a null or duplicate id, so every record needs its own
            // distinct id.
            Dictionary<string, TTreeNode> tempNodes = list.ToDictionary(idSelecter, treeNodeCreateFunc);
            if (joinAction == null)
            {
                try
                {
                    // A null super id is looked up as an empty string, because ContainsKey rejects
                    // null. Nodes whose parent id is not in the list stay unattached and reach the
                    // result only if they are marked as roots.
                    foreach (var node in tempNodes.Where(node => tempNodes.ContainsKey(treeNodeSuperIdSelecter(node.Value) ?? "")))
                    {
                        var parentNode = tempNodes[treeNodeSuperIdSelecter(node.Value)];
                        treeNodeChildrenSelecter(parentNode).Add(node.Value);
                    }
                }
                catch (NullReferenceException ex)
                {
                    // A parent with a null children collection fails here, and the error is
                    // rethrown with a hint to initialize that collection.
                    throw new NullReferenceException("请确保为树节点的孩子容器初始化。", ex);
                }
            }
            else
            {
                // With joinAction, linking is left wholly to the caller, which receives the full
                // id-to-node map and each node once.
                foreach (var node in tempNodes)
                {
                    joinAction(tempNodes, node.Value);
                }
            }
            // Roots are chosen from the source records, not from the nodes. This query is
            // deferred, so the list and rootIdSelecter run again for each dictionary entry until
            // ToList runs.
            IEnumerable<string> rootids = list.Where(rootIdSelecter).Select(idSelecter);
            return tempNodes.Where(x => rootids.Contains(x.Key)).Select(x => x.Value).ToList();
        }
        /// <summary>
        /// 递归迭代树
        /// </summary>
        /// <typeparam name="TTreeNode">树节点类型</typeparam>
        /// <param name="list">树列表</param>
        /// <param name="childrenSelecter">树孩子选择器</param>
        /// <param name="action">业务方法</param>
        public static void Recursion<TTreeNode>(this IEnumerable<TTreeNode> list, Func<TTreeNode, IEnumerable<TTreeNode>> childrenSelecter, Action<TTreeNode> action)
        {
            // Walks the tree depth-first in pre-order: action gets each node before its children,
            // so for A with children B and C the order is A, B, C. A node that can be reached from
            // itself would recurse without end.
            foreach (TTreeNode treeNode in list)
            {
                action(treeNode);
                Recursion(childrenSelecter(treeNode), childrenSelecter, action);
            }
        }

        /// <summary>
        /// 树节点转树形列表
        /// <remarks>（也就是使用链接树/二叉树，
        /// 实现最左孩子兄弟表示法的存储结构（类似链接表），
        /// 左孩子右兄弟的遍历方法近似链接表的遍历方法。）</remarks>
        /// </summary>
        /// <typeparam name="TTreeNode">树节点类型</typeparam>
        /// <param name="node">当前节点</param>
        /// <param name="childrenSelecter">树孩子选择器</param>
        /// <returns>包含递归后的子树列表和自身</returns>
        public static IEnumerable<TTreeNode> ChildrenToList<TTreeNode>(this TTreeNode node, Func<TTreeNode, IEnumerable<TTreeNode>> childrenSelecter)
        {
            // Wraps the node in a one-item list so Recursion collects the node and all its
            // descendants in pre-order. For example, A with children B (which has child C) and D
            // yields A, B, C, D.
            List<TTreeNode> tempList = new List<TTreeNode> { node };
            List<TTreeNode> res = new List<TTreeNode>();
            tempList.Recursion(childrenSelecter, x => res.Add(x));
            return res;
        }

        /// <summary>
        /// 深度优先查找，如果没有匹配返回null
        /// </summary>
        /// <typeparam name="TTreeNode">树节点类型</typeparam>
        /// <param name="list">列表</param>
        /// <param name="childrenSelecter">孩子节点</param>
        /// <param name="whereFunc">条件表达式</param>
        /// <returns>匹配项</returns>
        public static TTreeNode DepthFirstSearch4Tree<TTreeNode>(this IEnumerable<TTreeNode> list, Func<TTreeNode, IEnumerable<TTreeNode>> childrenSelecter, Func<TTreeNode, bool> whereFunc)
            where TTreeNode : class
        {
            // Roots are pushed in list order, so the last root is examined first, and the last
            // child of a node is examined before its siblings. For roots [A, B], B and its subtree
            // are searched before A.
            Stack<TTreeNode> stack = new Stack<TTreeNode>();
            foreach (TTreeNode treeNode in list)
            {
                stack.Push(treeNode);
            }
            while (stack.Any())
            {
                TTreeNode node = stack.Pop();
                if (whereFunc(node))
                {
                    return node;
                }
                foreach (TTreeNode child in childrenSelecter(node))
                {
                    stack.Push(child);
                }
            }
            // With no match the method returns default, which is null under the class constraint.
            return default(TTreeNode);
        }
        /// <summary>
        /// 广度优先查找，如果没有匹配返回null
        /// </summary>
        /// <typeparam name="TTreeNode">树节点类型</typeparam>
        /// <param name="list">列表</param>
        /// <param name="childrenSelecter">孩子节点</param>
        /// <param name="whereFunc">条件表达式</param>
        /// <returns>匹配项</returns>
        public static TTreeNode WidthFirstSearch4Tree<TTreeNode>(this IEnumerable<TTreeNode> list, Func<TTreeNode, IEnumerable<TTreeNode>> childrenSelecter, Func<TTreeNode, bool> whereFunc)
            where TTreeNode : class
        {
            // The queue checks all roots in list order, then their children level by level, so the
            // match nearest the top is returned. Within a level, the one earlier in list order
            // wins.
            Queue<TTreeNode> queue = new Queue<TTreeNode>();
            foreach (TTreeNode treeNode in list)
            {
                queue.Enqueue(treeNode);
            }
            while (queue.Any())
            {
                TTreeNode node = queue.Dequeue();
                if (whereFunc(node))
                {
                    return node;
                }
                foreach (TTreeNode child in childrenSelecter(node))
                {
                    queue.Enqueue(child);
                }
            }
            return default(TTreeNode);
        }
    }
}
