-- Stand-in for the schema of the Otomax SQL Server database: the tables that otoreporter reads, marks
-- and writes, with their key columns and wrkirim (NULL: not yet sent), and the outbox that insertoutbox writes.
CREATE TABLE IF NOT EXISTS `level` (kode varchar(10) NOT NULL PRIMARY KEY, nama varchar(50), wrkirim char(1));
CREATE TABLE IF NOT EXISTS `operator` (kode varchar(10) NOT NULL PRIMARY KEY, nama varchar(50), wrkirim char(1));
CREATE TABLE IF NOT EXISTS `parameter` (grup varchar(20) NOT NULL, nama varchar(50) NOT NULL, nilai varchar(200), wrkirim char(1), PRIMARY KEY (grup, nama));
CREATE TABLE IF NOT EXISTS `pengirim` (pengirim varchar(200) NOT NULL, tipe_pengirim varchar(10) NOT NULL, kode_reseller varchar(30), wrkirim char(1), PRIMARY KEY (pengirim, tipe_pengirim));
CREATE TABLE IF NOT EXISTS `produk` (kode varchar(10) NOT NULL PRIMARY KEY, nama varchar(50), wrkirim char(1));
CREATE TABLE IF NOT EXISTS `produk_level` (kode int NOT NULL AUTO_INCREMENT PRIMARY KEY, kode_level varchar(20) NOT NULL, kode_produk varchar(20) NOT NULL, harga bigint, wrkirim char(1));
CREATE TABLE IF NOT EXISTS `reseller` (kode varchar(30) NOT NULL PRIMARY KEY, nama varchar(50), wrkirim char(1));
CREATE TABLE IF NOT EXISTS `hlr` (kode varchar(100) NOT NULL PRIMARY KEY, kode_operator varchar(10), wrkirim char(1));
CREATE TABLE IF NOT EXISTS `tiket_deposit` (kode varchar(10) NOT NULL PRIMARY KEY, kode_reseller varchar(30), jumlah bigint, wrkirim char(1));
CREATE TABLE IF NOT EXISTS `penukaran_poin` (kode varchar(10) NOT NULL PRIMARY KEY, kode_reseller varchar(30), jumlah bigint, wrkirim char(1));
CREATE TABLE IF NOT EXISTS `mutasi_poin` (kode_reseller varchar(10) NOT NULL, waktu datetime NOT NULL, jumlah bigint, wrkirim char(1), PRIMARY KEY (kode_reseller, waktu));
CREATE TABLE IF NOT EXISTS `auto_respon` (kode int NOT NULL AUTO_INCREMENT PRIMARY KEY, pesan varchar(200), wrkirim char(1));
CREATE TABLE IF NOT EXISTS `markup_produk` (kode_reseller varchar(100) NOT NULL, kode_produk varchar(100) NOT NULL, markup bigint, wrkirim char(1), PRIMARY KEY (kode_reseller, kode_produk));
CREATE TABLE IF NOT EXISTS `outbox` (kode bigint NOT NULL AUTO_INCREMENT PRIMARY KEY, tgl_entri datetime, penerima varchar(100), tipe_penerima varchar(10),
  pesan varchar(1000), status tinyint, tgl_status datetime, kode_reseller varchar(30), bebas_biaya tinyint, prioritas int, is_perintah tinyint,
  kode_modul int, kode_inbox bigint, kode_transaksi bigint, kode_terminal int, pengirim varchar(100));
