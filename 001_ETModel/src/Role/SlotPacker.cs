using System;
using System.Globalization;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// Numbered slots of a fixed bit width, packed into words that a record keeps under one
	/// field key as a DData of word index -> number. The first slot (1, or the firstNo given)
	/// is the lowest bits of word 0, and a slot never spans two words. Slots below the first
	/// read 0 and ignore writes; unseen slots read 0. A written value stays within the slot:
	/// below 0 it is 0, past the width the largest value the slot holds.
	/// </summary>
	public abstract class SlotPacker
	{
		private readonly string m_FieldKey;
		private readonly int m_Bits;
		private readonly int m_WordBits;
		private readonly int m_SlotsPerWord;
		private readonly long m_SlotMask;
		private readonly int m_FirstNo;

		protected SlotPacker(string fieldKey, int bitsPerSlot, int wordBits, int firstNo = 1)
		{
			if (bitsPerSlot < 1 || bitsPerSlot > wordBits)
			{
				throw new ArgumentOutOfRangeException(nameof(bitsPerSlot));
			}
			m_FieldKey = fieldKey;
			m_Bits = bitsPerSlot;
			m_WordBits = wordBits;
			m_SlotsPerWord = wordBits / bitsPerSlot;
			m_SlotMask = LowMask(bitsPerSlot);
			m_FirstNo = firstNo;
		}

		private static long LowMask(int bits)
		{
			return bits >= 64 ? -1L : (1L << bits) - 1;
		}

		private static string WordKey(long index)
		{
			return index.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Stores a word cut to the word width, dropping it when it is 0.
		/// </summary>
		private void StoreWord(DData words, long index, long word)
		{
			if (m_WordBits == 32)
			{
				word = (int)word;
			}
			if (word == 0)
			{
				words.Remove(WordKey(index));
			}
			else if (m_WordBits == 32)
			{
				words.SetInt(WordKey(index), (int)word);
			}
			else
			{
				words.SetLong(WordKey(index), word);
			}
		}

		protected long Read(IRoleObject owner, int no)
		{
			return Read(owner.DB, no);
		}

		/// <summary>
		/// The slot as a record's data holds it.
		/// </summary>
		protected long Read(DData db, int no)
		{
			DData words = db.QueryData(m_FieldKey);
			if (words == null || no < m_FirstNo)
			{
				return 0;
			}
			int shift = (no - m_FirstNo) % m_SlotsPerWord * m_Bits;
			return (words.QueryLong(WordKey((no - m_FirstNo) / m_SlotsPerWord)) >> shift) & m_SlotMask;
		}

		protected void Write(IRoleObject owner, int no, long value)
		{
			if (no < m_FirstNo)
			{
				return;
			}
			DData words = owner.GetData(m_FieldKey) ?? new DData();
			long index = (no - m_FirstNo) / m_SlotsPerWord;
			int shift = (no - m_FirstNo) % m_SlotsPerWord * m_Bits;
			long word = words.QueryLong(WordKey(index));
			value = m_SlotMask < 0 ? value : Math.Clamp(value, 0, m_SlotMask);
			word = (word & ~(m_SlotMask << shift)) | ((value & m_SlotMask) << shift);
			StoreWord(words, index, word);
			owner.SetData(m_FieldKey, words);
		}

		/// <summary>
		/// Adds delta to the slot, within 0 and the slot's largest value, and returns what the
		/// slot then holds.
		/// </summary>
		protected long Change(IRoleObject owner, int no, long delta)
		{
			Write(owner, no, Read(owner, no) + delta);
			return Read(owner, no);
		}

		/// <summary>
		/// Sets the slots from the first to maxNo to 0.
		/// </summary>
		protected void ClearTo(IRoleObject owner, long maxNo)
		{
			DData words = owner.GetData(m_FieldKey);
			if (words == null || maxNo < m_FirstNo)
			{
				return;
			}
			long lastIndex = (maxNo - m_FirstNo) / m_SlotsPerWord;
			int clearedInLast = (int)((maxNo - m_FirstNo) % m_SlotsPerWord) + 1;
			foreach (string key in words.Keys.ToList())
			{
				if (!long.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out long index) || index > lastIndex)
				{
					continue;
				}
				long keep = index < lastIndex ? 0 : ~LowMask(clearedInLast * m_Bits);
				StoreWord(words, index, words.QueryLong(key) & keep);
			}
			owner.SetData(m_FieldKey, words);
		}

		/// <summary>
		/// Sets the flags of every word from the first up to the one holding flag n to 0.
		/// </summary>
		protected void ClearWordsTo(IRoleObject owner, int n)
		{
			if (n >= m_FirstNo)
			{
				ClearTo(owner, ((long)(n - m_FirstNo) / m_SlotsPerWord + 1) * m_SlotsPerWord + m_FirstNo - 1);
			}
		}

		/// <summary>
		/// How many of slots 1..n are not 0.
		/// </summary>
		protected int CountNonZero(IRoleObject owner, int n)
		{
			int count = 0;
			for (int no = 1; no <= n; no++)
			{
				if (Read(owner, no) != 0)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Drops every slot.
		/// </summary>
		protected void ClearAll(IRoleObject owner)
		{
			if (owner.GetData(m_FieldKey) != null)
			{
				owner.SetData(m_FieldKey, new DData());
			}
		}
	}
}
