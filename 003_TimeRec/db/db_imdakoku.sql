-- TimeRec's database: load as the MariaDB administrator, e.g. `mysql < db_imdakoku.sql`.
-- It drops and creates db_imdakoku, so loading it again starts from the rows below.
DROP DATABASE IF EXISTS db_imdakoku;
SET NAMES utf8mb4;
CREATE DATABASE db_imdakoku CHARACTER SET utf8mb4;

CREATE USER IF NOT EXISTS 'dakoku'@'localhost' IDENTIFIED BY '<password>';
GRANT ALL PRIVILEGES ON db_imdakoku.* TO 'dakoku'@'localhost';

USE db_imdakoku;

-- 打刻
CREATE TABLE t_dakoku (
  dakoku DATETIME NOT NULL,
  user INT NOT NULL,
  type INT NOT NULL,
  attr VARCHAR(255),
  del_flag INT NOT NULL DEFAULT 0,
  create_date DATETIME,
  update_date DATETIME
);

CREATE TABLE t_dakoku_bk (
  dakoku DATETIME NOT NULL,
  user INT NOT NULL,
  type INT NOT NULL,
  attr VARCHAR(255),
  del_flag INT NOT NULL DEFAULT 0,
  create_date DATETIME,
  update_date DATETIME,
  delete_date DATETIME
);

-- 打刻編集
CREATE TABLE t_dakoku_edit (
  dakoku DATETIME NOT NULL,
  edit_userID VARCHAR(255),
  user INT NOT NULL,
  type INT NOT NULL,
  before_val VARCHAR(255),
  after_val VARCHAR(255),
  create_date DATETIME
);

CREATE TABLE t_dakokuedit_bk (
  dakoku DATETIME NOT NULL,
  user INT NOT NULL,
  type INT NOT NULL,
  before_val VARCHAR(255),
  after_val VARCHAR(255),
  create_date DATETIME,
  delete_date DATETIME
);

-- 利用者（sn は GetString で読まれるので、登録順の連番をゼロ埋めの文字で持ち、並び順も保つ）
CREATE TABLE t_user (
  sn VARCHAR(10) NOT NULL PRIMARY KEY,
  code VARCHAR(255) NOT NULL,
  name VARCHAR(255) NOT NULL,
  mail VARCHAR(255),
  password VARCHAR(255),
  iccard VARCHAR(255) NOT NULL,
  agg_group INT NOT NULL DEFAULT 0,
  del_f INT NOT NULL DEFAULT 0,
  create_date DATETIME,
  update_date DATETIME
);

CREATE TRIGGER t_user_sn BEFORE INSERT ON t_user FOR EACH ROW
  SET NEW.sn = LPAD((SELECT IFNULL(MAX(CAST(sn AS UNSIGNED)), 0) + 1 FROM t_user), 10, '0');

-- 管理者
CREATE TABLE t_admin (
  id VARCHAR(255) NOT NULL,
  pw VARCHAR(255) NOT NULL,
  del_f INT NOT NULL DEFAULT 0,
  create_date DATETIME,
  update_date DATETIME
);

-- 給与集計設定（時刻は "HH:mm"、空は未使用）
CREATE TABLE t_aggsetting (
  sn INT AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(255) NOT NULL,
  work_hour_st VARCHAR(5) NOT NULL DEFAULT '',
  work_hour_ed VARCHAR(5) NOT NULL DEFAULT '',
  step_time VARCHAR(5) NOT NULL DEFAULT '',
  work_day VARCHAR(7) NOT NULL DEFAULT '',
  lunch_st VARCHAR(5) NOT NULL DEFAULT '',
  lunch_ed VARCHAR(5) NOT NULL DEFAULT '',
  eve_st VARCHAR(5) NOT NULL DEFAULT '',
  eve_ed VARCHAR(5) NOT NULL DEFAULT '',
  mid_st VARCHAR(5) NOT NULL DEFAULT '',
  mid_ed VARCHAR(5) NOT NULL DEFAULT '',
  any1_st VARCHAR(5) NOT NULL DEFAULT '',
  any1_ed VARCHAR(5) NOT NULL DEFAULT '',
  any2_st VARCHAR(5) NOT NULL DEFAULT '',
  any2_ed VARCHAR(5) NOT NULL DEFAULT '',
  any3_st VARCHAR(5) NOT NULL DEFAULT '',
  any3_ed VARCHAR(5) NOT NULL DEFAULT '',
  eve_work_st VARCHAR(5) NOT NULL DEFAULT '',
  eve_work_ed VARCHAR(5) NOT NULL DEFAULT '',
  mid_work_st VARCHAR(5) NOT NULL DEFAULT '',
  mid_work_ed VARCHAR(5) NOT NULL DEFAULT '',
  any_work_flg VARCHAR(1) NOT NULL DEFAULT '',
  any_work_st VARCHAR(5) NOT NULL DEFAULT '',
  any_work_ed VARCHAR(5) NOT NULL DEFAULT '',
  del_f INT NOT NULL DEFAULT 0,
  create_date DATETIME,
  update_date DATETIME
);

-- システム設定
CREATE TABLE t_setting (
  sn INT AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(255) NOT NULL,
  value VARCHAR(255) NOT NULL
);

INSERT INTO t_setting (name, value) VALUES ('sWork', '09:00');

-- 打刻種類
CREATE TABLE m_type (
  sn INT PRIMARY KEY,
  disp INT NOT NULL,
  name VARCHAR(255) NOT NULL
);

INSERT INTO m_type (sn, disp, name) VALUES
  (1, 1, '出社'), (2, 2, '退社'), (3, 3, '外出'), (4, 4, '戻り'),
  (5, 5, '外出2'), (6, 6, '戻り2'), (7, 7, '外出3'), (8, 8, '戻り3'),
  (9, 9, '徹夜'), (10, 10, '直行'), (11, 11, '直帰'), (12, 12, '備考');
