using System;
using System.Collections.Generic;
using UnityEngine;

// Packs blocks into one growing area;
// resulting rects are returned in normalized (0..1) coordinates
internal class RectPacker
{
	/** Internal class for blocks. Now supports fitting. */
	private class Block
	{
		/// <summary>
		/// Index into the caller's rects array, so results return to their original slots after
		/// sorting.
		/// </summary>
		public int index;
		public int w;
		public int h;
		public Node fit;

		public Block( int index, int w, int h )
		{
			this.index = index;
			this.w = w;
			this.h = h;
			this.fit = null;
		}
	}

	/** Internal class for nodes. Now supports fitting. */
	private class Node
	{
		public bool used;
		public int x, y, w, h;
		public Node down;
		public Node right;

		public Node(bool used, int x, int y, int w, int h, Node down, Node right)
		{
			this.used = used;
			this.x = x;
			this.y = y;
			this.w = w;
			this.h = h;
			this.down = down;
			this.right = right;
		}

		/// <summary>
		/// Depth-first search, right subtree before down. Returns the first free node that holds w
		/// x h, or null. Used nodes always have both children set by Split or Grow.
		/// </summary>
		public static Node Find(Node root, int w, int h)
		{
			if (root.used)
			{
				var rightNode = Find( root.right, w, h );
				return (rightNode != null) ? rightNode : Find( root.down, w, h );
			}
			else if (w <= root.w && h <= root.h)
			{
				return root;
			}
			else
			{
				return null;
			}
		}

		// Splits the node and adds a new down and right node to it.
		public Node Split( int w, int h )
		{
			// Node 10x10 at (0,0) with block 4x3: down is (0,3,10,7) and spans the full width,
			// right is (4,0,6,3) and spans the block's height.
			this.used = true;
			this.down = new Node(false, x, y+h, this.w, this.h-h, null, null);
			this.right= new Node( false, x+w, y, this.w-w, h, null, null );
			return this;
		}

		// Grows to the right of the current node. Splits and inserts if necessary.
		private static Node GrowRight(ref Node root, int w, int h)
		{
			// The new root is w wider; the old root becomes its down child, and a free column of
			// the old height is added on the right.
			root = new Node( true, 0, 0, root.w+w, 
			                 root.h, root, new Node( false, root.w, 0, w, root.h, null, null ) );

			Node node = Find( root, w, h );
			return ( node != null ) ? node.Split( w, h ) : null;
		}
		// Grows downwards to the current node. Splits and inserts if necessary.
		private static Node GrowDown(ref Node root, int w, int h)
		{
			root = new Node(true, 0, 0, root.w, root.h+h,
			                new Node(false, 0, root.h, root.w, h, null, null), root);
			
			Node node = Find( root, w, h );
			return ( node != null ) ? node.Split( w, h ) : null;
		}

		// Grows the current node based on whether or not there is still room to grow.
		public static Node Grow(ref Node root, int w, int h )
		{
			// Growing down needs the block to fit within the current width, so the new row can
			// hold it; likewise for growing right and the height.
			bool canGrowDown = ( w <= root.w );
			bool canGrowRight = ( h <= root.h );
			
			// attempt to keep square-ish by growing right when height is much greater than width
			bool shouldGrowRight = canGrowRight && ( root.h >= (root.w + w) );	
			// attempt to keep square-ish by growing down when width is much greater than height
			bool shouldGrowDown = canGrowDown && ( root.w >= (root.h + h) );	
			
			if ( shouldGrowDown )
			{
				return GrowDown( ref root, w, h );
			}
			else if ( shouldGrowRight )
			{
				return GrowRight( ref root, w, h );
			}
			else if ( canGrowDown )
			{
				return GrowDown( ref root, w, h );
			}
			else if ( canGrowRight )
			{
				return GrowRight( ref root, w, h );
			}
			else
			{
				return null;
			}
		}
	}

	public RectPacker() { }

	// Sorting algorithm (actually defines order of packing)
	private static int Compare(Block a, Block b)
	{
		// Descending by the longer side, so the largest block is packed first.
		return Math.Max( b.w, b.h ) - Math.Max( a.w, a.h );
	}
	
	public static void Fit(Rect[] rects, out int width, out int height)
	{
		int count = rects.Length;
		if (count == 0)
		{
			// Empty input gives a 0x0 area and leaves rects untouched.
			width = 0; height = 0;
		 	return;
		}

		// build blocks
		List<Block> blocks = new List<Block>();
		for (int i = 0; i < count; i++)
		{
			Rect rect = rects[i];
			// The +1 reserves a pixel between neighbours; it is subtracted again when exporting.
			blocks.Add(new Block( i, (int)rect.width + 1, (int)rect.height + 1)); // one-px inner border
		}

		blocks.Sort(Compare);

		// assign largest to first plane
		Block block = blocks[0];
		// After sorting, blocks[0] is the largest, so the first Find always succeeds.
		Node rootPlane = new Node( false, 0, 0, block.w, block.h, null, null);

		// find parent to store block in every iteration
		for (int n = 0; n < count; n++)
		{
			Block b = blocks[n];
			// give best fit; Find initiates deep recursive search, starting from one closest to 0, center
			Node node = Node.Find(rootPlane, b.w, b.h);

			// maintain best fit
			if ( node != null )
			{
				b.fit = node.Split( b.w, b.h );
			}
			else
			{
				b.fit = Node.Grow(ref rootPlane, b.w, b.h);
			}
		}

		// export assignments, scale
		width = rootPlane.w - 1;
		height = rootPlane.h - 1;
		float rcpw = 1.0f / width;
		float rcph = 1.0f / height;
		for ( int n = 0; n < count; n++ )
		{
			Block b = blocks[n];
			float w = b.w - 1;
			float h = b.h - 1;
			if ( b.fit != null )
			{
				float x = b.fit.x;
				float y = b.fit.y;
				rects[ b.index ] = new Rect( x * rcpw, y * rcph, w * rcpw, h * rcph );
			}
			else
			{
				Debug.LogError( String.Format( "RectPacker.Fit: block {0} ({1}x{2}) could not be placed", b.index, w, h ) );
			}
		}
	}
}
