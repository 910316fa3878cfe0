-- otoreporter's MySQL schema: the wr_c_ tables that record the rows sent, as proses_mysql_error creates them.

CREATE TABLE IF NOT EXISTS `wr_c_level` (
  `kode` varchar(10) NOT NULL,
  `val` bigint(20) NOT NULL,
  `status` tinyint(1) NOT NULL,
  PRIMARY KEY (`kode`)
) ENGINE=MyISAM DEFAULT CHARSET=latin1;

CREATE TABLE IF NOT EXISTS `wr_c_operator` (
  `kode` varchar(10) NOT NULL,
  `val` bigint(20) NOT NULL,
  `status` tinyint(1) NOT NULL,
  PRIMARY KEY (`kode`)
) ENGINE=MyISAM DEFAULT CHARSET=latin1;

CREATE TABLE IF NOT EXISTS `wr_c_parameter` (
  `grup` varchar(20) NOT NULL,
  `nama` varchar(50) NOT NULL,
  `val` bigint(20) NOT NULL,
  `status` tinyint(1) NOT NULL,
  KEY `grup` (`grup`),
  KEY `nama` (`nama`)
) ENGINE=MyISAM DEFAULT CHARSET=latin1;

CREATE TABLE IF NOT EXISTS `wr_c_pengirim` (
  `pengirim` varchar(200) NOT NULL,
  `tipe_pengirim` varchar(10) NOT NULL,
  `val` bigint(20) NOT NULL,
  `status` tinyint(1) NOT NULL,
  KEY `pengirim` (`pengirim`),
  KEY `tipe_pengirim` (`tipe_pengirim`)
) ENGINE=MyISAM DEFAULT CHARSET=latin1;

CREATE TABLE IF NOT EXISTS `wr_c_produk` (
  `kode` varchar(10) NOT NULL,
  `val` bigint(20) NOT NULL,
  `status` tinyint(1) NOT NULL,
  PRIMARY KEY (`kode`)
) ENGINE=MyISAM DEFAULT CHARSET=latin1;

CREATE TABLE IF NOT EXISTS `wr_c_produk_level` (
  `kode_level` varchar(20) NOT NULL,
  `kode_produk` varchar(20) NOT NULL,
  `val` bigint(20) NOT NULL,
  `status` tinyint(1) NOT NULL
) ENGINE=MyISAM DEFAULT CHARSET=latin1;

CREATE TABLE IF NOT EXISTS `wr_c_reseller` (
  `kode` varchar(30) NOT NULL,
  `val` bigint(20) NOT NULL,
  `status` tinyint(1) NOT NULL,
  PRIMARY KEY (`kode`)
) ENGINE=MyISAM DEFAULT CHARSET=latin1;

CREATE TABLE IF NOT EXISTS `wr_c_hlr` (
  `kode` varchar(100) NOT NULL,
  `val` bigint(20) NOT NULL,
  `status` tinyint(1) NOT NULL,
  PRIMARY KEY (`kode`)
) ENGINE=MyISAM DEFAULT CHARSET=latin1;

CREATE TABLE IF NOT EXISTS `wr_c_tiket_deposit` (
  `kode` varchar(10) NOT NULL,
  `val` bigint(20) NOT NULL,
  `status` tinyint(1) NOT NULL,
  PRIMARY KEY (`kode`)
) ENGINE=MyISAM DEFAULT CHARSET=latin1;

CREATE TABLE IF NOT EXISTS `wr_c_penukaran_poin` (
  `kode` varchar(10) NOT NULL,
  `val` bigint(20) NOT NULL,
  `status` tinyint(1) NOT NULL,
  PRIMARY KEY (`kode`)
) ENGINE=MyISAM DEFAULT CHARSET=latin1;

CREATE TABLE IF NOT EXISTS `wr_c_mutasi_poin` (
  `kode_reseller` varchar(10) NOT NULL,
  `waktu` datetime NOT NULL,
  `val` bigint(20) NOT NULL,
  `status` tinyint(1) NOT NULL,
  KEY `kode_reseller` (`kode_reseller`),
  KEY `waktu` (`waktu`)
) ENGINE=MyISAM DEFAULT CHARSET=latin1;

CREATE TABLE IF NOT EXISTS `wr_c_auto_respon` (
  `kode` int(10) NOT NULL  AUTO_INCREMENT,
  `val` bigint(20) NOT NULL,
  `status` tinyint(1) NOT NULL,
  PRIMARY KEY (`kode`)
) ENGINE=MyISAM DEFAULT CHARSET=latin1 AUTO_INCREMENT=1;

CREATE TABLE IF NOT EXISTS `wr_c_markup_produk` (
  `kode_reseller` varchar(100) NOT NULL,
  `kode_produk` varchar(100) NOT NULL,
  `val` bigint(20) NOT NULL,
  `status` tinyint(1) NOT NULL,
  KEY `kode_reseller` (`kode_reseller`),
  KEY `kode_produk` (`kode_produk`)
) ENGINE=MyISAM DEFAULT CHARSET=latin1;
