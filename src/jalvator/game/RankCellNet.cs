using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#if !WINQSH
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
#endif

using jalvator.easy;

namespace jalvator
{
  namespace game
  {
    public class RankCellNet : RankCellBase
    {
      //構成定数
      public const int RECORD_MAX = 1000;
      //セーブデータ
      private struct Savedata
      {
        public String title;
        public String name;
        public String date;
        public String time;
        public Record[] rec;
        public uint sum;
      }
      private Savedata savedata;
      //ランキングデータカウンタ
      public int count;
      //ネットワーク共通ルーチンインターフェース
      public bool net_save;
      //パケット
      private System.Collections.Generic.Queue<Record> senddata;
      private System.Collections.Generic.Queue<Record> recvdata;

      public RankCellNet(EasyStorage dev, string fname, string dname)
        : base(dev, RECORD_MAX, fname, dname)
      {
        savedata = new Savedata();
        savedata.rec = new Record[RECORD_MAX];
        senddata = new System.Collections.Generic.Queue<Record>();
        recvdata = new System.Collections.Generic.Queue<Record>();
        count = 0;
      }

      protected override int reg_rank(string name, int score, int chain, int wave)
      {
        int n;
        int i;
        if (score <= 0) return -1;
        //ランキング内検索
        for (n = 0; n < count; n++)
        {
          if (record[n].score < score)
          {
            break;
          }
        }
        if (n >= record.Length) return -1; //入れ替わりなし
        //位置決定
        for (i = 0; i < count; i++)
        {
          if (String.Compare(name, record[i].name) == 0)
          {
            if (record[i].score < score)
            {
              while (n < i)
              {
                record[i] = record[i - 1];
                i--;
              }
              set_record(n, name, score, chain, wave);
              return n;
            }
            else
            {
              return -1;
            }
          }
        }
        if (count >= record.Length) count = record.Length - 1;
        i = count++;
        while (n < i)
        {
          record[i] = record[i - 1];
          i--;
        }
        set_record(n, name, score, chain, wave);
        return n;
      }

      protected override bool read_data(Stream stream)
      {
        try
        {
          BinaryReader br = new BinaryReader(stream);
          savedata.title = br.ReadString();
          savedata.name = br.ReadString();
          savedata.date = br.ReadString();
          savedata.time = br.ReadString();
          for (int i = 0; i < record.Length; i++)
          {
            savedata.rec[i].name = br.ReadString();
            savedata.rec[i].score = br.ReadInt32();
            savedata.rec[i].chain = br.ReadInt32();
            savedata.rec[i].wave = br.ReadInt32();
          }
          savedata.sum = br.ReadUInt32();
        }
        catch (System.Exception e)
        {
          return false;
        }
        return true;
      }

      protected override bool unpack()
      {
        unchecked
        {
          //タイトルチェック
          if (String.Compare("CHAIN CRUSHER", savedata.title) == 0)
          {
            //総和検算
            //タイトル
            uint sum = (uint)savedata.title.Length;
            if (String.Compare(data_name, savedata.name) == 0)
            {
              //データ名
              sum += (uint)savedata.name.Length;
              //日時
              sum += (uint)savedata.date.Length;
              sum += (uint)savedata.time.Length;
              //レコード
              int len, scr;
              int max = 999999;
              for (int i = 0; i < record.Length; i++)
              {
                //名前
                len = savedata.rec[i].name.Length;
                if (len > RECORD_NAME_MAX) return false;
                sum += (uint)len;
                //スコア
                scr = savedata.rec[i].score;
                if (scr < 0 || scr > max) return false;
                sum += (uint)scr;
                max = scr;
                //チェイン
                len = savedata.rec[i].chain;
                if (len < 0 || len > 99) return false;
                sum += (uint)len;
                //ウェーブ
                len = savedata.rec[i].wave;
                if (len < 0 || len > 999) return false;
                sum += (uint)len;
              }
              //照合
              if (sum == savedata.sum)
              {
                //データコピー
                count = 0;
                for (int i = 0; i < record.Length; i++)
                {
                  record[i].name = savedata.rec[i].name;
                  record[i].score = savedata.rec[i].score;
                  record[i].chain = savedata.rec[i].chain;
                  record[i].wave = savedata.rec[i].wave;
                  if (record[i].score > 0) count++;
                }

                return true;
              }
            }
          }
        }
        return false;
      }
      protected override void save_make()
      {
        savedata.title = "CHAIN CRUSHER";
        savedata.name = data_name;
        savedata.date = DateTime.UtcNow.ToShortDateString();
        savedata.time = DateTime.UtcNow.ToLongTimeString();

        //総和
        uint sum = 0;
        //タイトル
        sum = (uint)savedata.title.Length;
        //再生名
        sum += (uint)savedata.name.Length;
        //日時
        sum += (uint)savedata.date.Length;
        sum += (uint)savedata.time.Length;
        //レコード
        savedata.sum = sum + this.save_record(savedata.rec);

        return;
      }

      protected override bool write_data(Stream stream)
      {
        try
        {
          BinaryWriter bw = new BinaryWriter(stream);
          bw.Write(savedata.title);
          bw.Write(savedata.name);
          bw.Write(savedata.date);
          bw.Write(savedata.time);
          for (int i = 0; i < record.Length; i++)
          {
            bw.Write(savedata.rec[i].name);
            bw.Write(savedata.rec[i].score);
            bw.Write(savedata.rec[i].chain);
            bw.Write(savedata.rec[i].wave);
          }
          bw.Write(savedata.sum);
        }
        catch (System.Exception e)
        {
          return false;
        }
        return true;
      }

      public void net_init()
      {
        send_init();
        recv_init();
      }
      protected void send_init()
      {
        senddata.Clear();
        for (int i = 0; i < count; i++)
        {
          senddata.Enqueue(record[i]);
        }
      }
      public int send_count() { return senddata.Count; }
      public void send_data(PacketWriter pw)
      {
        Record rec = senddata.Dequeue();
        pw.Write(rec.name);
        pw.Write(rec.score);
        pw.Write(rec.chain);
        pw.Write(rec.wave);
      }
      protected void recv_init()
      {
        recvdata.Clear();
        net_save = false;
      }

      public void recv_data(PacketReader pr)
      {
        Record rec;
        rec = new Record();
        rec.name = pr.ReadString();
        rec.score = pr.ReadInt32();
        rec.chain = pr.ReadInt32();
        rec.wave = pr.ReadInt32();
        recvdata.Enqueue(rec);
      }
      public bool recv_reg(int cnt)
      {
        if (recvdata.Count == 0)
        {
          if (net_save)
          {
            save();
            net_save = false;
          }
          return true;
        }
        int c = recvdata.Count;
        if (c > cnt) c = cnt;
        Record rec;
        while (c-- > 0)
        {
          rec = recvdata.Dequeue();
          if (reg_rank(rec.name, rec.score, rec.chain, rec.wave) >= 0)
          {
            net_save = true;
          }
        }
        return false;
      }
    }
  }
}
