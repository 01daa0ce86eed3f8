/*
 * Checks that DeepCloner.CloneObject copies a small parent and child graph into new objects whose
 * links point among the copies, and that it throws ArgumentException for a class without the
 * Serializable attribute.
 */
using System;
using System.Collections.Generic;
using Xunit;

// J38: DeepCloner.CloneObject copies a serializable object graph and refuses a type that is not serializable.
public class DeepClonerTests
{
	[Serializable]
	class Node
	{
		public string name;
		public List<Node> children = new List<Node>();
		public Node parent;
	}

	class NotSerializable
	{
		public int value;
	}

	[Fact]
	public void CopiesGraphAndRefusesNonSerializable()
	{
		Node root = new Node { name = "root" };
		Node child = new Node { name = "child", parent = root };
		root.children.Add(child);

		Node copy = DeepCloner.CloneObject(root);

		Assert.NotSame(root, copy);
		Assert.Equal("child", copy.children[0].name);
		Assert.NotSame(child, copy.children[0]);
		// The copied child's parent must be the copied root, not the original one, so the root to
		// child to root cycle is rebuilt among the copies.
		Assert.Same(copy, copy.children[0].parent);
		Assert.Throws<ArgumentException>(() => DeepCloner.CloneObject(new NotSerializable { value = 1 }));
	}
}
