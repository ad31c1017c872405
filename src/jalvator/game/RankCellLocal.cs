/*
 * Ten-entry local ranking kept sorted by score. The file holds a title string, the data name, ten
 * records of name, score, chain and wave, and a uint checksum. read_data fills the savedata
 * buffer, and unpack validates it before copying it into record. save_make fills the same buffer
 * and checksum before write_data.
 */
using System;
using System.IO;
using jalvator.easy;

namespace jalvator.game
{
    public class RankCellLocal:RankCellBase
    {
		private struct Savedata
		{
			public string title;
			public string name;
			public Record[] rec;
			public uint sum;
		}

		private const int RECORD_MAX = 10;

		private Savedata savedata;

        public RankCellLocal(EasyStorage dev, string fname, string dname)
			:base(dev, RECORD_MAX, fname, dname)
        {
			savedata = new Savedata();
			savedata.rec = new Record[RECORD_MAX];
        }

		protected override int reg_rank(string name, int score, int chain, int wave)
		{
			for (int i = 0; i < this.record.Length; i++)
			{
				// The strict comparison places a tie below existing equal scores. Lower entries
				// shift down and the tenth drops off; with scores 500, 300, a new 300 is inserted
				// at index 2.
				if (this.record[i].score < score)
				{
					for (int j = this.record.Length - 1; j > i; j--)
					{
						this.record[j] = this.record[j - 1];
					}
					this.set_record(i, name, score, chain, wave);
					return i;
				}
			}
			return -1;
		}

		protected override bool read_data(Stream stream)
		{
			// FILE READ
			try
			{
				// Any read failure, such as a short stream, returns false. Only savedata is filled
				// here, so record is untouched.
				BinaryReader reader = new BinaryReader(stream);
				savedata.title = reader.ReadString();
				savedata.name = reader.ReadString();
				for (int i = 0; i < this.record.Length; i++)
				{
					savedata.rec[i].name = reader.ReadString();
					savedata.rec[i].score = reader.ReadInt32();
					savedata.rec[i].chain = reader.ReadInt32();
					savedata.rec[i].wave = reader.ReadInt32();
				}
				savedata.sum = reader.ReadUInt32();
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		protected override bool unpack()
		{
			if (String.Compare("CHAIN CRUSHER", this.savedata.title) == 0)
			{
				uint sum = (uint)this.savedata.title.Length;
				if (String.Compare(this.data_name, this.savedata.name) == 0)
				{
					sum += (uint)this.savedata.name.Length;
					int len, scr;
					int max = 999999;
					for (int i = 0; i < this.record.Length; i++)
					{
						len = this.savedata.rec[i].name.Length;
						if (len > RECORD_NAME_MAX)
							return false;
						sum += (uint)len;

						scr = this.savedata.rec[i].score;
						// max becomes each previous score, so scores must be non-increasing and at
						// most 999999.
						if (scr < 0 || scr > max)
							return false;
						sum += (uint)scr;
						max = scr;

						len = this.savedata.rec[i].chain;
						if (len < 0 || len > 99)
							return false;
						sum += (uint)len;

						len = this.savedata.rec[i].wave;
						if (len < 0 || len > 999)
							return false;
						sum += (uint)len;
					}
					// The checksum must equal title length plus data name length plus the field
					// sums that save_record produces; only then is record replaced.
					if (sum == savedata.sum)
					{
						for (int i = 0; i < this.record.Length; i++)
						{
							record[i].name = this.savedata.rec[i].name;
							record[i].score = this.savedata.rec[i].score;
							record[i].chain = this.savedata.rec[i].chain;
							record[i].wave = this.savedata.rec[i].wave;
						}
						return true;
					}
				}
			}
			return false;
		}

		protected override void save_make()
		{
			savedata.title = "CHAIN CRUSHER";
			savedata.name = this.data_name;

			uint sum = 0;
			sum = (uint)this.savedata.title.Length;
			sum += (uint)this.savedata.name.Length;

			// Built the same way unpack recomputes it, so the checksum matches on reload.
			savedata.sum = sum + this.save_record(this.savedata.rec);
		}

		protected override bool write_data(Stream stream)
		{
			// FILE WRITE
			try
			{
				BinaryWriter writer = new BinaryWriter(stream);
				writer.Write(this.savedata.title);
				writer.Write(this.savedata.name);
				// Field order must mirror read_data exactly.
				for (int i = 0; i < this.record.Length; i++)
				{
					writer.Write(this.savedata.rec[i].name);
					writer.Write(this.savedata.rec[i].score);
					writer.Write(this.savedata.rec[i].chain);
					writer.Write(this.savedata.rec[i].wave);
				}
				writer.Write(this.savedata.sum);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}
    }
}
